/*
 * Each test class instance gets its own server factory and context. The constructor layers test
 * overrides over the client's real registrations, and disposing the context disposes the server
 * too.
 */
using Blazored.SessionStorage;
using Bunit;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System.Globalization;

namespace BlazorCrud.Tests
{
    /// <summary>
    /// A bUnit context with the client's own services, whose HttpClient talks to a fresh server
    /// stand-in, and whose session storage is kept in memory.
    /// </summary>
    public abstract class ConServidor : BunitContext
    {
        protected readonly WebApplicationFactory<Program> Servidor = new WebApplicationFactory<Program>();
        protected readonly SesionEnMemoria Sesion = new SesionEnMemoria();
        protected static readonly TimeSpan Espera = TimeSpan.FromSeconds(10);

        protected ConServidor()
        {
            // bUnit's placeholder would keep the program's own authorization service out.
            Services.RemoveAll<IAuthorizationService>();
            // Must come before the two overrides below: a single-service resolve takes the last
            // registration, so they replace this HttpClient and session storage.
            BlazorCrud.Client.Program.ConfigurarServicios(Services, "http://localhost/");
            Services.AddScoped(_ => Servidor.CreateClient());
            Services.AddSingleton<ISessionStorageService>(Sesion);
            // Loose mode returns default results for JS calls that nobody set up, such as
            // saveAsFile, instead of failing the test.
            JSInterop.Mode = JSRuntimeMode.Loose;
            // Fixes number and date formatting so rendered texts compare the same on any machine.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        protected T Servicio<T>() where T : notnull => Services.GetRequiredService<T>();

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
                Servidor.Dispose();
        }
    }

    public class SesionEnMemoria : ISessionStorageService
    {
        public readonly Dictionary<string, string> Datos = new Dictionary<string, string>();

        public Task SetItemAsStringAsync(string key, string data)
        {
            Datos[key] = data;
            return Task.CompletedTask;
        }

        public Task<string> GetItemAsStringAsync(string key)
        {
            // A key that was never set reads as null.
            return Task.FromResult(Datos.GetValueOrDefault(key));
        }
    }
}
