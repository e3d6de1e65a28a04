/*
 * Client for the employee API: each method makes one HTTP call, unwraps the ResponseAPI envelope
 * and returns Valor. When EsCorrecto is false it throws an Exception carrying the server's
 * Mensaje, so callers handle failure only as exceptions.
 */
using BlazorCrud.Shared;
using System.Net.Http.Json;

namespace BlazorCrud.Client.Services
{
    public class EmpleadoService : IEmpleadoService
    {
        private readonly HttpClient _http;

        public EmpleadoService(HttpClient http)
        {
            _http = http;
        }

        public async Task<List<EmpleadoDTO>> Lista()
        {
            // GetFromJsonAsync throws HttpRequestException on an error status before the envelope
            // is read, so EsCorrecto is only seen with success codes.
            var response = await _http.GetFromJsonAsync<ResponseAPI<List<EmpleadoDTO>>>("api/Empleado/Lista");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }

        public async Task<EmpleadoDTO> Buscar(int id)
        {
            var response = await _http.GetFromJsonAsync<ResponseAPI<EmpleadoDTO>>($"api/Empleado/Buscar/{id}");
            if (response.EsCorrecto)
            {
                return response.Valor;
            }
            else
                throw new Exception(response.Mensaje);
        }

        public async Task<int> Guardar(EmpleadoDTO empleado)
        {
            // Unlike the GET calls, this does not check the status code: the body is read as an
            // envelope whatever the status.
            var response = await _http.PostAsJsonAsync("api/Empleado/Guardar", empleado);
            var data = await response.Content.ReadFromJsonAsync<ResponseAPI<int>>();
            if (data.EsCorrecto)
            {
                return data.Valor;
            }
            else
                throw new Exception(data.Mensaje);
        }

        public async Task<int> Editar(EmpleadoDTO empleado)
        {
            // The id travels in the route, taken from empleado.IdEmpleado, as well as in the body.
            var response = await _http.PutAsJsonAsync($"api/Empleado/Editar/{empleado.IdEmpleado}", empleado);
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
            var response = await _http.DeleteAsync($"api/Empleado/Eliminar/{id}");
            var data = await response.Content.ReadFromJsonAsync<ResponseAPI<int>>();
            if (data.EsCorrecto)
            {
                // EsCorrecto is true on this branch, so a delete either yields true or throws.
                return data.EsCorrecto;
            }
            else
                throw new Exception(data.Mensaje);
        }
    }
}
