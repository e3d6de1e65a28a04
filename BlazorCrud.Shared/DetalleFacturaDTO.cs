/*
 * One receipt line: receipt number, invoice number and the amount applied.
 */
namespace BlazorCrud.Shared
{
    public class DetalleFacturaDTO
    {
        public string RECIBO { get; set; }
        public string FACTURA { get; set; }
        public decimal MONTO { get; set; }
    }
}
