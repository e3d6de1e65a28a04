/*
 * Declares two parameterless async calls that return lists of CorrelativoReciboDTO and
 * EstadoCajaDTO records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BlazorCrud.Shared;

namespace BlazorCrud.Client.Services
{
    public interface ICorrelativoService
    {
        Task<List<CorrelativoReciboDTO>> Lista();
        Task<List<EstadoCajaDTO>> ListaIdCaja();
    }
}
