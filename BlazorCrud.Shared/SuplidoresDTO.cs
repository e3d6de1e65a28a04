/*
 * One supplier debt row: purchase code, invoice number, date as text, name, RNC, debt and days
 * overdue.
 */
namespace BlazorCrud.Shared
{
    public class SuplidoresDTO
    {
        public string CODIGO_COM { get; set; }
        public string FACTURANo { get; set; }
        public string FECHA { get; set; }
        public string NOMBRE { get; set; }
        public string RNC { get; set; }
        public decimal DEUDA { get; set; }
        public int DIASATRASO { get; set; }
    }
}
