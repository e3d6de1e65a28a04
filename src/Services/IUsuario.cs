/*
 * Declares async list, add and delete-by-id operations for UsuarioDTO; UsuarioService implements
 * them over HTTP.
 */
using BlazorCrud.Shared;
using System.Threading.Tasks;

namespace BlazorCrud.Client.Services

{
    public interface IUsuario
    {
        Task<List<UsuarioDTO>> Lista();

        Task<int> Agregar(UsuarioDTO AgregarUsuario);

        Task<bool> Eliminar(int id);
    }
}
