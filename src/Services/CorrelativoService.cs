/*
 * Fetches CorrelativoReciboDTO and EstadoCajaDTO lists from two GET routes of the Correlativo API,
 * unwrapping each ResponseAPI envelope. Both methods use the injected HttpClient and throw an
 * Exception carrying Mensaje when EsCorrecto is false.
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
    public class CorrelativoService:ICorrelativoService
    {
        private readonly HttpClient _http;

        public CorrelativoService(HttpClient http)
        {
            _http = http;
        }
    
        public async Task<List<CorrelativoReciboDTO>> Lista()
        {
            // A successful envelope with a null Valor returns null unchanged, so callers should
            // not assume a list.
            var response = await _http.GetFromJsonAsync<ResponseAPI<List<CorrelativoReciboDTO>>>("api/Correlativo/Lista");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }

        public async Task<List<EstadoCajaDTO>> ListaIdCaja()
        {
            // This route returns full EstadoCajaDTO items, not just identifiers.
            var response = await _http.GetFromJsonAsync<ResponseAPI<List<EstadoCajaDTO>>>("api/Correlativo/ListaIdCaja");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }
    }
}
