/*
 * Declares one parameterless async call that returns a list of VentaRangoDTO records.
 */
using BlazorCrud.Shared;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace BlazorCrud.Client.Services
{
    public interface IVentasRangoService
    {
        Task<List<VentaRangoDTO>> Lista();
    }
}
