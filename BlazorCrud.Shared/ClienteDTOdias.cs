/*
 * One overdue-invoice row: invoice, date, customer name and phone, amount and whole days late.
 */
namespace BlazorCrud.Shared
{
    public class ClienteDTOdias
    {
        public string FACTURA { get; set; }
        public DateTime FECHA { get; set; }
        public string NOMBRES { get; set; }
        public string TELEFONO { get; set; }
        public decimal MONTO { get; set; }
        public int DIASATRASO { get; set; }
    }
}
