/*
 * Fetches FacturasPendienteDTO items for one id from the ProcedimientosAlmacenado route and
 * unwraps the ResponseAPI envelope, throwing its Mensaje when EsCorrecto is false. Unlike the
 * other services shown, this class implements no interface.
 */
using BlazorCrud.Shared;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Newtonsoft.Json;
using HttpClient = System.Net.Http.HttpClient;

using Newtonsoft.Json.Serialization;
using CsvHelper;

namespace BlazorCrud.Client.Services
{
    public class ListarFacturaService 
    {

        private readonly HttpClient _http;
        public ListarFacturaService(HttpClient http)
        {

            _http = http;
        }
        
        public async Task<List<FacturasPendienteDTO>> GetById(int id)
        {
            // The id goes straight into the path, and the result is a list rather than a single
            // item, so an empty list still counts as success.
            var response = await _http.GetFromJsonAsync<ResponseAPI<List<FacturasPendienteDTO>>>($"api/ProcedimientosAlmacenado/{id}");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }




    }
}
