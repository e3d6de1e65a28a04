/*
 * Fetches api/VentaRango/Lista through the injected HttpClient and unwraps the ResponseAPI
 * envelope. It returns Valor when EsCorrecto is true and otherwise throws an Exception carrying
 * Mensaje.
 */
using BlazorCrud.Shared;
using System.Collections.Generic;
using System.Net.Http.Json;
namespace BlazorCrud.Client.Services
{
    public class VentasRangoService : IVentasRangoService
    {
        private readonly HttpClient _http;

        public VentasRangoService (HttpClient http)
        {
            _http = http;
        }
  
        public async Task<List<VentaRangoDTO>> Lista()
        {
            var result = await _http.GetFromJsonAsync<ResponseAPI<List<VentaRangoDTO>>>("api/VentaRango/Lista");
            if (result!.EsCorrecto)

                return result.Valor!;

            else throw new Exception(result.Mensaje);
        }


    }
}
