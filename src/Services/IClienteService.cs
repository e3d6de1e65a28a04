/*
 * Declares parameterless async calls that return lists of ClienteDTO, ClienteDTOdias and
 * SuplidoresDTO records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BlazorCrud.Shared;

namespace BlazorCrud.Client.Services
{
    public interface IClienteService
    {
        Task<List<ClienteDTO>> Lista();
        Task<List<ClienteDTOdias>> Listadias();
        Task<List<SuplidoresDTO>> ListaSuplidores();

    }
}
