/*
 * Starts the WebAssembly client: Main mounts App on #app, registers the services and runs the
 * host. Registration is a public static method that takes the collection and the base address, so
 * a test context can build the same container, as ConServidor does.
 */
using BlazorCrud.Client.Helpers;
using BlazorCrud.Client.Services;
using Blazored.SessionStorage;
using CurrieTechnologies.Razor.SweetAlert2;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

namespace BlazorCrud.Client
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("#app");
            ConfigurarServicios(builder.Services, builder.HostEnvironment.BaseAddress);

            await builder.Build().RunAsync();
        }

        /// <summary>
        /// Registers every service that the pages inject, with an HttpClient on the page's address.
        /// </summary>
        public static void ConfigurarServicios(IServiceCollection services, string direccionBase)
        {
            // Scoped, so each scope gets its own HttpClient; relative paths such as
            // api/Empleado/Lista resolve against direccionBase.
            services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(direccionBase) });
            services.AddBlazoredSessionStorage();
            services.AddSweetAlert2();
            services.AddAuthorizationCore();
            // Registered only under AuthenticationStateProvider, so code that calls
            // ActualizarEstadoAutenticacion has to resolve that type and cast.
            services.AddScoped<AuthenticationStateProvider, AutenticacionExtension>();

            services.AddScoped<IClienteService, ClienteService>();
            services.AddScoped<ICorrelativoService, CorrelativoService>();
            services.AddScoped<IDepartamentoService, DepartamentoService>();
            services.AddScoped<IDineroService, DineroService>();
            services.AddScoped<IEmpleadoService, EmpleadoService>();
            services.AddScoped<IFacturaService, FacturaService>();
            services.AddScoped<IUsuario, UsuarioService>();
            services.AddScoped<IVentasRangoService, VentasRangoService>();
            // Registered by its concrete type, with no interface.
            services.AddScoped<ListarFacturaService>();
        }
    }
}
