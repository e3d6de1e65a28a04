/*
 * Declares async operations for EmpleadoDTO: list all, fetch one by id, save, edit, and delete by
 * id, which returns a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BlazorCrud.Shared;

namespace BlazorCrud.Client.Services
{
    public interface IEmpleadoService
    {
        Task<List<EmpleadoDTO>> Lista();
        Task<EmpleadoDTO> Buscar(int id);

        Task<int> Guardar(EmpleadoDTO empleado);

        Task<int> Editar(EmpleadoDTO empleado);

        Task<bool> Eliminar(int id);


    }
}
