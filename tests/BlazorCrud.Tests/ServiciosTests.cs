using BlazorCrud.Client.Services;
using BlazorCrud.Shared;
using Xunit;

namespace BlazorCrud.Tests
{
    public class ServiciosTests : ConServidor
    {
        [Fact]
        public async Task DepartamentoAgregadoApareceEnLaLista()
        {
            var servicio = Servicio<IDepartamentoService>();

            var id = await servicio.AgregarDepartamento(new DepartamentoDTO { Nombre = "Compras" });

            Assert.Contains(await servicio.Lista(), d => d.IdDepartamento == id && d.Nombre == "Compras");
        }
    }
}
