/*
 * Reads invoice headers and invoice detail lines from the ListarReciboAnular and
 * ListarDetalleReciboAnular routes of the Factura API. Each method unwraps a ResponseAPI envelope,
 * returning Valor on success and throwing Mensaje otherwise. The two lists come from separate
 * requests, and nothing here links details to their headers.
 */
using BlazorCrud.Shared;
using Microsoft.AspNetCore.Components;
using System.Net.Http.Json;
using System.Text.Json;
using Newtonsoft.Json;
using HttpClient = System.Net.Http.HttpClient;

using Newtonsoft.Json.Serialization;
using CsvHelper;
using Microsoft.EntityFrameworkCore;

namespace BlazorCrud.Client.Services

{
    public class FacturaService : IFacturaService
    {
        private readonly HttpClient _http;

        public FacturaService(HttpClient http)
        {

            _http = http;
        }
        

        public async Task<List<FacturaDTO>> Lista()
        {
            // Lista calls the ListarReciboAnular route, not a general listing.
            var response = await _http.GetFromJsonAsync<ResponseAPI<List<FacturaDTO>>>("api/Factura/ListarReciboAnular");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }

        public async Task<List<DetalleFacturaDTO>> ListaDetalle()
        {
            // No receipt id is sent, so detail lines come back as one combined list.
            var response = await _http.GetFromJsonAsync<ResponseAPI<List<DetalleFacturaDTO>>>("api/Factura/ListarDetalleReciboAnular");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }
    }
}
