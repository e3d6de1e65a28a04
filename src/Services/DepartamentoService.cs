/*
 * Lists, adds, edits and deletes departments through the Departamento API over one injected
 * HttpClient. Every call reads a ResponseAPI envelope and throws its Mensaje as an Exception when
 * EsCorrecto is false. The write methods read the body whatever the HTTP status, so the envelope
 * alone decides success.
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
    public class DepartamentoService : IDepartamentoService
    {
        private readonly HttpClient _http;

        public DepartamentoService(HttpClient http)
        {
            _http = http;
        }

        public async Task<List<DepartamentoDTO>> Lista()
        {
            var response = await _http.GetFromJsonAsync<ResponseAPI<List<DepartamentoDTO>>>("api/Departamento/Lista");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }

        public async Task<int> AgregarDepartamento(DepartamentoDTO departa)
        {
            var response = await _http.PostAsJsonAsync("api/Departamento/AgregarDepartamento", departa);
            // The body is parsed even when the status is an error, and an error body that is not
            // JSON makes ReadFromJsonAsync throw instead of following the Mensaje path.
            var data = await response.Content.ReadFromJsonAsync<ResponseAPI<int>>();
            if (data.EsCorrecto)
            {
                // Valor is the integer returned by the server, passed through unchanged.
                return data.Valor;
            }
            else
                throw new Exception(data.Mensaje);
        }

        public async Task<int> Editar(DepartamentoDTO depart)
        {
            // The route id comes from depart.IdDepartamento, and the same object is sent as the
            // body, so both carry the same id.
            var response = await _http.PutAsJsonAsync($"api/Departamento/Editar/{depart.IdDepartamento}", depart);
            var data = await response.Content.ReadFromJsonAsync<ResponseAPI<int>>();
            if (data.EsCorrecto)
            {
                return data.Valor;
            }
            else
                throw new Exception(data.Mensaje);
        }

        public async Task<bool> Eliminar(int id)
        {
            var response = await _http.DeleteAsync($"api/Departamento/Eliminar/{id}");
            // Delete also expects an int envelope, but only its EsCorrecto flag is used.
            var data = await response.Content.ReadFromJsonAsync<ResponseAPI<int>>();
            if (data.EsCorrecto)
            {
                // Returns true here, and a false flag throws instead, so this method never returns
                // false.
                return data.EsCorrecto;
            }
            else
                throw new Exception(data.Mensaje);
        }




    }
}
