/*
 * Fetches the DineroDTO list from the Lista route of the Dinero API and unwraps the ResponseAPI
 * envelope. It returns Valor when EsCorrecto is true and otherwise throws an Exception carrying
 * Mensaje.
 */
using BlazorCrud.Shared;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using System.Text.Json;
using Newtonsoft.Json;
using HttpClient = System.Net.Http.HttpClient;

using Newtonsoft.Json.Serialization;
using CsvHelper;

namespace BlazorCrud.Client.Services

{
    public class DineroService:IDineroService
    {
        private readonly HttpClient _http;

        public DineroService(HttpClient http)
        {

            _http = http;
        }
       
        public async Task<List<DineroDTO>> Lista()
        {
            // If the body is JSON null, response is null and the EsCorrecto check throws a
            // NullReferenceException.
            var response = await _http.GetFromJsonAsync<ResponseAPI<List<DineroDTO>>>("api/Dinero/Lista");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }
    }
}
