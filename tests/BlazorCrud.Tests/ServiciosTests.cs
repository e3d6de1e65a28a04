/*
 * Calls the client service classes and the HTTP API directly, then checks that the server stores,
 * returns and rejects data as expected. Departments and users each go through a full create, edit
 * or list, and delete cycle, followed by the error raised when a deleted record is deleted again.
 * A payment posted through the API must appear in both the receipt list and the receipt detail
 * list. The date-range sales service is checked for its row count, its shared total and the state
 * of some sample invoices.
 */
using BlazorCrud.Client.Services;
using BlazorCrud.Shared;
using System.Net.Http.Json;
using Xunit;

namespace BlazorCrud.Tests
{
    public class ServiciosTests : ConServidor
    {
        [Fact]
        public async Task DepartamentoAgregaEditaYEliminaEnElAlmacen()
        {
            var servicio = Servicio<IDepartamentoService>();

            var id = await servicio.AgregarDepartamento(new DepartamentoDTO { Nombre = "Compras" });
            // The new department receives id 4, and Editar returns the id of the record it
            // changed.
            Assert.Equal(4, id);
            Assert.Equal(id, await servicio.Editar(new DepartamentoDTO { IdDepartamento = id, Nombre = "Compras y Pagos" }));
            Assert.Contains(await servicio.Lista(), d => d.IdDepartamento == id && d.Nombre == "Compras y Pagos");

            Assert.True(await servicio.Eliminar(id));
            Assert.DoesNotContain(await servicio.Lista(), d => d.IdDepartamento == id);
            // A second delete of the same id fails. The service raises a plain Exception that
            // carries the server's message.
            Assert.Equal("No existe el departamento 4", (await Assert.ThrowsAsync<Exception>(() => servicio.Eliminar(id))).Message);
            await Assert.ThrowsAsync<Exception>(() => servicio.Editar(new DepartamentoDTO { IdDepartamento = id, Nombre = "X" }));
        }

        [Fact]
        public async Task UsuarioAgregadoIngresaYEliminadoEsRechazado()
        {
            var servicio = Servicio<IUsuario>();
            var http = Servicio<HttpClient>();
            // Logs in through the HTTP endpoint, so the test checks the stored credentials
            // directly rather than through the login page.
            async Task<bool> Ingresa() => (await (await http.PostAsJsonAsync("api/Usuarios/Login",
                new UsuarioDTO { Correo = "caja@ventaplus.com", Clave = "caja1" })).Content.ReadFromJsonAsync<ResponseAPI<UsuarioDTO>>()).EsCorrecto;

            var id = await servicio.Agregar(new UsuarioDTO { Nombre = "Cajero", Correo = "caja@ventaplus.com", Clave = "caja1", Rol = "Cajero" });
            Assert.True(await Ingresa());
            var usuarios = await servicio.Lista();
            Assert.Equal(new[] { "Administrador", "Vendedor", "Cajero" }, usuarios.Select(u => u.Nombre));
            // The user list must never include passwords.
            Assert.All(usuarios, u => Assert.Null(u.Clave));

            Assert.True(await servicio.Eliminar(id));
            // Once the user is deleted, the same credentials are rejected.
            Assert.False(await Ingresa());
            Assert.Equal($"No existe el usuario {id}", (await Assert.ThrowsAsync<Exception>(() => servicio.Eliminar(id))).Message);
        }

        [Fact]
        public async Task FacturaListaLosRecibosYSusLineasRegistrados()
        {
            var servicio = Servicio<IFacturaService>();
            Assert.Equal(new[] { ("1000", 2500m), ("1001", 2000m), ("1002", 950m) },
                (await servicio.Lista()).Select(f => (f.RECIBO, f.MONTO)));

            // The route carries the invoice, the user, the amount 150.50 and receipt 1003 as URL
            // segments.
            var respuesta = await Servicio<HttpClient>().PostAsync("api/Pago/AgregarPago/F-00003/Administrador/3/150.50/1003/2", null);
            respuesta.EnsureSuccessStatusCode();

            Assert.Contains((await servicio.Lista()), f => f.RECIBO == "1003" && f.MONTO == 150.50m);
            // The new detail line is added after the seeded ones, so it is the last in the list.
            Assert.Equal(("1003", "F-00003", 150.50m), (await servicio.ListaDetalle()).Select(d => (d.RECIBO, d.FACTURA, d.MONTO)).Last());
            // An invoice that does not exist makes the request fail.
            Assert.False((await Servicio<HttpClient>().PostAsync("api/Pago/AgregarPago/F-99999/Administrador/3/1.00/1004/2", null)).IsSuccessStatusCode);
        }

        [Fact]
        public async Task VentasRangoListaCadaFacturaConSuEstado()
        {
            var ventas = await Servicio<IVentasRangoService>().Lista();

            Assert.Equal(34, ventas.Count);
            // Each row carries the same TOTAL_VENTAS, which is the sum of MONTO over all 34 rows.
            Assert.All(ventas, v => Assert.Equal(ventas.Sum(x => x.MONTO), v.TOTAL_VENTAS));
            Assert.Equal(new[] { "PENDIENTE", "CANCELADO", "PENDIENTE", "ANULADO" },
                new[] { "F-00001", "F-00031", "F-00032", "F-00033" }.Select(f => ventas.Single(v => v.CODIGO_DOC == f).ESTADO));
        }
    }
}
