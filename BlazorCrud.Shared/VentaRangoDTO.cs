/*
 * One sale row: document code, date, amount, status text, remaining debt, COMPROBANTE, and a
 * TOTAL_VENTAS figure.
 */
namespace BlazorCrud.Shared
{
    public class VentaRangoDTO
    {
        public string CODIGO_DOC { get; set; }
        public DateTime FECHA { get; set; }
        public decimal MONTO { get; set; }
        public string ESTADO { get; set; }
        public decimal DEUDA { get; set; }
        public decimal TOTAL_VENTAS { get; set; }
        public string COMPROBANTE { get; set; }
    }
}
