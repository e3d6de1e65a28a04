/*
 * One receipt summary: receipt number, date and total decimal amount.
 */
namespace BlazorCrud.Shared
{
    public class FacturaDTO
    {
        public string RECIBO { get; set; }
        public DateTime FECHA { get; set; }
        public decimal MONTO { get; set; }
    }
}
