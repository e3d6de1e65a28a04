/*
 * A department as an integer id and a display name.
 */
namespace BlazorCrud.Shared
{
    public class DepartamentoDTO
    {
        public int IdDepartamento { get; set; }
        public string Nombre { get; set; }
    }
}
