/*
 * Declares parameterless async calls that return lists of FacturaDTO and DetalleFacturaDTO
 * records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BlazorCrud.Shared;

namespace BlazorCrud.Client.Services
{
    public interface IFacturaService
    {
        Task<List<FacturaDTO>> Lista();
        Task<List<DetalleFacturaDTO>> ListaDetalle();
    }
}
