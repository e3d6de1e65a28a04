/*
 * One pending invoice with its debt code, date as text, debt, and an amount to pay.
 */
namespace BlazorCrud.Shared
{
    public class FacturasPendienteDTO
    {
        public string FACTURA { get; set; }
        public int COD_DEUDA { get; set; }
        public string FECHA { get; set; }
        public decimal DEUDA { get; set; }
        public decimal MontoAPagar { get; set; }
    }
}
