/*
 * Implements IUsuario by calling the api/Usuarios endpoints through an injected HttpClient. Each
 * call reads a ResponseAPI envelope from the JSON body. If its EsCorrecto is true, the method
 * returns the result; otherwise it throws an Exception carrying Mensaje.
 */
using BlazorCrud.Shared;
using System.Net.Http.Json;

namespace BlazorCrud.Client.Services
{
    public class UsuarioService : IUsuario
    {

        private readonly HttpClient _http;

        public UsuarioService(HttpClient http)
        {
            _http = http;
        }

        public async Task<List<UsuarioDTO>> Lista()
        {
            var result = await _http.GetFromJsonAsync<ResponseAPI<List<UsuarioDTO>>>("api/Usuarios/Lista");
            if (result!.EsCorrecto)

                return result.Valor!;

            else throw new Exception(result.Mensaje);
        }

        public async Task<int> Agregar(UsuarioDTO usua)
        {
            var result = await _http.PostAsJsonAsync("api/Usuarios/AgregarUsuario", usua);

            // The body is read whatever the HTTP status, so server failures are reported through
            // the envelope's Mensaje.
            var resultJson = await result.Content.ReadFromJsonAsync<ResponseAPI<int>>();
            if (resultJson!.EsCorrecto)
                return resultJson.Valor;

            else throw new Exception(resultJson.Mensaje);
        }

        public async Task<bool> Eliminar(int id)
        {
            var response = await _http.DeleteAsync($"api/Usuarios/Eliminar/{id}");
            var result = await response.Content.ReadFromJsonAsync<ResponseAPI<int>>();

            // Returns EsCorrecto itself, so a successful delete always yields true, and the int
            // Valor is ignored.
            if (result!.EsCorrecto)

                return result.EsCorrecto;
            else throw new Exception(result.Mensaje);
        }
    }
}
