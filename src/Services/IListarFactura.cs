/*
 * Declares one parameterless async call that returns a list of FacturasPendienteDTO records.
 */
using BlazorCrud.Shared;

namespace BlazorCrud.Client.Services
{
    public interface IListarFactura
    {
        Task<List<FacturasPendienteDTO>> GetById();
    }
}
