/*
 * Wraps three GET endpoints of the Cliente API, each returning a ResponseAPI envelope that is
 * unwrapped to its list. All methods share one injected HttpClient and follow one rule: when
 * EsCorrecto is true, Valor is returned, and otherwise the server's Mensaje is thrown as an
 * Exception.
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
    public class ClienteService:IClienteService
    {
        private readonly HttpClient _http;

        public ClienteService(HttpClient http)
        {
            _http = http;
        }

      


        public async Task<List<ClienteDTO>> Lista()
        {
            // GetFromJsonAsync throws on a non-success status before the envelope is checked, so
            // callers can see either that error or one built from Mensaje.
            var response = await _http.GetFromJsonAsync<ResponseAPI<List<ClienteDTO>>>("api/Cliente/Lista");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }

        /// <summary>
        /// Same pattern as Lista, but it calls the Lista2 route and returns ClienteDTOdias items.
        /// </summary>
        public async Task<List<ClienteDTOdias>> Listadias()
        {
            var response = await _http.GetFromJsonAsync<ResponseAPI<List<ClienteDTOdias>>>("api/Cliente/Lista2");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }
        /// <summary>
        /// Supplier data is fetched through the Cliente route prefix, not a route of its own.
        /// </summary>
        public async Task<List<SuplidoresDTO>> ListaSuplidores()
        {
            var response = await _http.GetFromJsonAsync<ResponseAPI<List<SuplidoresDTO>>>("api/Cliente/ListaSuplidores");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }

    }
}
