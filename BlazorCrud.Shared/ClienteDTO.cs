/*
 * Data shape for one customer: code, name, phone, identity document and total debt.
 */
namespace BlazorCrud.Shared
{
    public class ClienteDTO
    {
        public int CODIGO_CLIE { get; set; }
        public string NOMBRES { get; set; }
        public string TELEFONO { get; set; }
        public string DOCUMENTO { get; set; }
        public decimal TOTAL_DEUDA { get; set; }
    }
}
