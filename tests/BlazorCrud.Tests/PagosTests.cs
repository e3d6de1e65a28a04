/*
 * Drives the payments page through its client search, amount distribution and payment processing,
 * and checks both what is rendered and what the services store. Each test opens the page with
 * Abrir, picks a client with Elegir, then spreads an amount with Distribuir and reads results back
 * through Columna. The invoice tables are located by CSS selector, and columns are read by their
 * 1-based position. Two tests dispose the server partway through, so the calls that follow fail
 * and the page has to report the error.
 */
using BlazorCrud.Client.Helpers;
using BlazorCrud.Client.Pages;
using BlazorCrud.Client.Services;
using BlazorCrud.Shared;
using Bunit;
using Microsoft.AspNetCore.Components.Authorization;
using Xunit;

namespace BlazorCrud.Tests
{
    public class PagosTests : ConServidor
    {
        /// <summary>
        /// The page is ready only once the receipt field shows the next receipt number, 1003, so
        /// every test starts after that load has finished.
        /// </summary>
        private IRenderedComponent<Pagos> Abrir()
        {
            var cut = Render<Pagos>();
            cut.WaitForAssertion(() => Assert.Equal("1003", cut.Find("#correlativoRec").GetAttribute("value")), Espera);
            return cut;
        }

        /// <summary>
        /// The search list must show a full page of 12 clients before filtering. The filter must
        /// leave exactly one match. Because it waits for two invoice rows, this helper suits only
        /// clients with exactly two open invoices.
        /// </summary>
        private static void Elegir(IRenderedComponent<Pagos> cut, string busqueda)
        {
            cut.FindAll("button").Single(b => b.TextContent == "Buscar Cliente").Click();
            cut.WaitForAssertion(() => Assert.Equal(12, cut.FindAll(".modal td.btn").Count), Espera);
            cut.Find(".modal input").Input(busqueda);
            cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".modal td.btn")), Espera);
            cut.Find(".modal td.btn").Click();
            // The invoices show with the render that follows both of the page's loads.
            cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("table.table-bordered tbody tr").Count), Espera);
            // Picking a client closes the search modal, so no modal element should remain.
            Assert.Empty(cut.FindAll(".modal"));
        }

        /// <summary>
        /// Returns the text of one column for every invoice row, using nth-child, which counts from
        /// 1 (1 is the invoice number, 3 the amount owed, 4 the amount applied).
        /// </summary>
        private static string[] Columna(IRenderedComponent<Pagos> cut, int columna) =>
            cut.FindAll($"table.table-bordered tbody tr td:nth-child({columna})").Select(td => td.TextContent).ToArray();

        /// <summary>
        /// The amount goes in with Change rather than Input, so the page receives the value as a
        /// committed change before the button is clicked.
        /// </summary>
        private static void Distribuir(IRenderedComponent<Pagos> cut, string monto)
        {
            cut.Find("#informacionAdicional").Change(monto);
            cut.FindAll("button").Single(b => b.TextContent.Contains("DISTRIBUIR")).Click();
        }

        [Fact]
        public void SeleccionarLlenaElClienteYListaSusFacturas()
        {
            var cut = Abrir();

            Elegir(cut, "maria");

            cut.WaitForAssertion(() => Assert.Equal(new[] { "F-00005", "F-00006" }, Columna(cut, 1)), Espera);
            Assert.Equal("Maria Rodriguez", cut.Find("#cliente").GetAttribute("value"));
            Assert.Equal("001-1234682-2", cut.Find("#Documento").GetAttribute("value"));
            // The total owed is the sum of the two invoices: 2,000.00 + 2,200.00 = 4,200.00.
            Assert.Equal("Deuda Total: 4,200.00", cut.Find("label.text").TextContent);
            Assert.Equal(new[] { "2,000.00", "2,200.00" }, Columna(cut, 3));
        }

        [Fact]
        public void DistribuirPagaLasFacturasEnOrdenYEscribeElConcepto()
        {
            var cut = Abrir();
            Elegir(cut, "ana m");

            // Ana Martinez owes 1,500.00 on F-00001 and 1,700.00 on F-00002. Of 2000, 1,500.00
            // settles F-00001 and the remaining 500.00 goes to F-00002, which the concept text
            // lists as a partial payment.
            Distribuir(cut, "2000");
            cut.WaitForAssertion(() => Assert.Equal(new[] { "1,500.00", "500.00" }, Columna(cut, 4)), Espera);
            Assert.Equal("Saldo de las Facturas: F-00001 Pago parcial a la factura: F-00002", cut.Find("#concepto").GetAttribute("value"));

            // 3200 equals 1,500 + 1,700 exactly, so both invoices are settled and the concept
            // lists both invoice numbers with no partial payment.
            Distribuir(cut, "3200");
            cut.WaitForAssertion(() => Assert.Equal(new[] { "1,500.00", "1,700.00" }, Columna(cut, 4)), Espera);
            Assert.Equal("Saldo de las Facturas: F-00001 , F-00002", cut.Find("#concepto").GetAttribute("value"));

            // A smaller amount afterwards takes back what the larger one put on later invoices.
            Distribuir(cut, "1000");
            cut.WaitForAssertion(() => Assert.Equal(new[] { "1,000.00", "0.00" }, Columna(cut, 4)), Espera);
        }

        [Fact]
        public void DistribuirAvisaSinMontoYConUnMontoQueNoEsNumero()
        {
            var cut = Abrir();
            // No client has been chosen yet, so the page shows the alerta2 warning instead of
            // distributing.
            Distribuir(cut, "100");
            cut.WaitForAssertion(() => JSInterop.VerifyInvoke("alerta2"), Espera);

            Elegir(cut, "ana m");
            Distribuir(cut, "");
            // An empty amount raises the same alerta2 warning, which makes two calls in total.
            cut.WaitForAssertion(() => JSInterop.VerifyInvoke("alerta2", 2), Espera);

            Distribuir(cut, "abc");
            cut.WaitForAssertion(() => JSInterop.VerifyInvoke("alerta3"), Espera);
            // A non-numeric amount triggers alerta3 and leaves nothing applied to either invoice.
            Assert.Equal(new[] { "0.00", "0.00" }, Columna(cut, 4));
        }

        [Fact]
        public async Task ProcesarPagoRegistraElReciboYBajaLaDeuda()
        {
            // A signed-in user is set up before the page is opened, because recording a payment
            // needs one.
            await ((AutenticacionExtension)Servicio<AuthenticationStateProvider>()).ActualizarEstadoAutenticacion(
                new UsuarioDTO { Nombre = "Administrador", Correo = "admin@ventaplus.com", Rol = "Administrador" });
            var cut = Abrir();
            Elegir(cut, "ana m");
            Distribuir(cut, "2000");
            cut.WaitForAssertion(() => Assert.Equal(new[] { "1,500.00", "500.00" }, Columna(cut, 4)), Espera);

            cut.FindAll("button").Single(b => b.TextContent.Contains("PROCESAR PAGO")).Click();

            cut.WaitForAssertion(() => JSInterop.VerifyInvoke("alerta4"), Espera);
            // Debt of 3,200.00 minus the 2,000.00 paid leaves 1,200.00.
            Assert.Equal(1200, (await Servicio<IClienteService>().Lista()).Single(c => c.NOMBRES == "Ana Martinez").TOTAL_DEUDA);
            // Processing uses receipt 1003 and moves the counter on to 1004.
            Assert.Equal("1004", (await Servicio<ICorrelativoService>().Lista()).Single().RECIBO);
            // The 2000 is added to cash box 1, which starts with 2,500.00 in the cash-box report
            // test, giving 4,500.00.
            Assert.Equal(4500, (await Servicio<IDineroService>().Lista()).Single(d => d.CODIGO_CAJA == 1).MONTO);
            // The receipt is stored as one detail line per invoice, each carrying the amount the
            // distribution gave it.
            Assert.Equal(new[] { ("F-00001", 1500m), ("F-00002", 500m) },
                (await Servicio<IFacturaService>().ListaDetalle()).Where(d => d.RECIBO == "1003").Select(d => (d.FACTURA, d.MONTO)));
        }

        [Fact]
        public void ProcesarPagoSinServidorAvisaDelErrorYNoDelExito()
        {
            var cut = Abrir();
            Elegir(cut, "ana m");
            Distribuir(cut, "2000");
            // Processing the payment needs the server, so after disposing it the call fails.
            Servidor.Dispose();

            cut.FindAll("button").Single(b => b.TextContent.Contains("PROCESAR PAGO")).Click();

            cut.WaitForAssertion(() => JSInterop.VerifyInvoke("Swal.fire"), Espera);
            // Only the error dialog may appear. The success alert must not.
            JSInterop.VerifyNotInvoke("alerta4");
        }

        [Fact]
        public void ElegirClienteSinServidorAvisaYNoDejaLasFacturasDelAnterior()
        {
            var cut = Abrir();
            Elegir(cut, "ana m");
            // The search modal is opened again while the first client's invoices are still listed.
            cut.FindAll("button").Single(b => b.TextContent == "Buscar Cliente").Click();
            cut.WaitForAssertion(() => Assert.Equal(12, cut.FindAll(".modal td.btn").Count), Espera);
            Servidor.Dispose();

            // Choosing a second client while the server is down makes the invoice load fail.
            cut.FindAll(".modal td.btn")[1].Click();

            cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal")), Espera);
            JSInterop.VerifyInvoke("Swal.fire");
            // After the failure, the first client's invoice rows must not stay in the table.
            Assert.Empty(cut.FindAll("table.table-bordered tbody tr"));
        }
    }
}
