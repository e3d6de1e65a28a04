/*
 * Carries a single receipt number, kept as text.
 */
namespace BlazorCrud.Shared
{
    public class CorrelativoReciboDTO
    {
        public string RECIBO { get; set; }
    }
}
