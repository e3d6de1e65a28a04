/*
 * Pairs a cash-register code with a decimal amount of money.
 */
namespace BlazorCrud.Shared
{
    public class DineroDTO
    {
        public int CODIGO_CAJA { get; set; }
        public decimal MONTO { get; set; }
    }
}
