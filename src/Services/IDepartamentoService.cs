/*
 * Declares async list, add, delete-by-id and edit operations for DepartamentoDTO. Add and edit
 * return an int, and delete returns a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BlazorCrud.Shared;

namespace BlazorCrud.Client.Services
{
    public interface IDepartamentoService
    {
        Task<List<DepartamentoDTO>> Lista();
        Task<int> AgregarDepartamento(DepartamentoDTO departa);

        Task<bool> Eliminar(int id);

        Task<int> Editar(DepartamentoDTO depart);
    }
}
