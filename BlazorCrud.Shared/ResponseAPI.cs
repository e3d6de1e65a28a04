/*
 * Wraps any API result with a success flag and a message.
 */
namespace BlazorCrud.Shared
{
    public class ResponseAPI<T>
    {
        public bool EsCorrecto { get; set; }
        public T Valor { get; set; }
        public string Mensaje { get; set; }
    }
}
