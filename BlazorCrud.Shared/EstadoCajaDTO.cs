/*
 * Names one cash register by its integer code, with nothing else.
 */
namespace BlazorCrud.Shared
{
    public class EstadoCajaDTO
    {
        public int CODIGO_CAJA { get; set; }
    }
}
