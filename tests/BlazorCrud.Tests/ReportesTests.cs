/*
 * Renders the report components against the running server and checks their totals, paging, search
 * filtering and number formatting. The three list reports show 12 rows per page with Siguiente and
 * Anterior buttons, and typing in the search box narrows the rows down. Three tests set a Spanish
 * culture, so amounts are expected with a dot between thousands and a comma before decimals. The
 * date-range report is driven by two date inputs and a search button, and its totals are read from
 * disabled inputs. The cash modal test checks the balance of each cash box and the navigation that
 * closing the modal triggers.
 */
using BlazorCrud.Client.Componentes;
using Bunit;
using Microsoft.AspNetCore.Components;
using System.Globalization;
using Xunit;

namespace BlazorCrud.Tests
{
    public class ReportesTests : ConServidor
    {
        /// <summary>
        /// Reads the text of the first cell in every body row, which holds the name or document
        /// code for the reports below.
        /// </summary>
        private static string[] PrimeraColumna<T>(IRenderedComponent<T> cut) where T : IComponent =>
            cut.FindAll("tbody tr td:first-child").Select(td => td.TextContent).ToArray();

        [Fact]
        public void ClientesSumaLasDeudasNoAnuladasBuscaYPagina()
        {
            // A browser culture that already writes 1.234,50 must not swap the amounts back.
            CultureInfo.CurrentCulture = new CultureInfo("es-ES");
            var cut = Render<Clientes>();
            // The first page holds 12 of the 14 clients that owe money.
            cut.WaitForAssertion(() => Assert.Equal(12, cut.FindAll("tbody tr").Count), Espera);
            // 14 clients owe; the annulled invoice of 1,800.00 is left out of the total.
            Assert.Contains("93.800,00", cut.Markup);
            Assert.Equal(new[] { "Ana Martinez", "809-555-1000", "3.200,00" },
                cut.Find("tbody tr").QuerySelectorAll("td").Select(td => td.TextContent));

            // On the first page only Siguiente is shown, so the button list has exactly one entry
            // with that text.
            cut.FindAll("button").Single(b => b.TextContent == "Siguiente").Click();
            cut.WaitForAssertion(() => Assert.Equal(new[] { "Sofia Cruz", "Andres Mejia" }, PrimeraColumna(cut)), Espera);
            // On the last page the only button left is Anterior.
            Assert.Equal("Anterior", cut.Find("button").TextContent);

            cut.Find("input").Input("MAR");
            // The search ignores case, since "MAR" matches both "Martinez" and "Maria".
            cut.WaitForAssertion(() => Assert.Equal(new[] { "Ana Martinez", "Maria Rodriguez" }, PrimeraColumna(cut)), Espera);
            // Two matches fit on one page, so the paging buttons disappear.
            Assert.Empty(cut.FindAll("button"));
        }

        [Fact]
        public void ClientesDiasAtrasoListaCadaFacturaConDeudaYSusDias()
        {
            CultureInfo.CurrentCulture = new CultureInfo("es-ES");
            var cut = Render<ClientesDiasAtraso>();
            cut.WaitForAssertion(() => Assert.Equal(12, cut.FindAll("tbody tr").Count), Espera);

            // The expected days are worked out the same way from today's date, so the test holds
            // on any run date. For example, 10 days after the due date of 1 September 2026, the
            // cell reads "10".
            var dias = (DateTime.Today - new DateTime(2026, 9, 1)).Days.ToString();
            Assert.Equal(new[] { "F-00001", "01-09-2026", "Ana Martinez", "809-555-1000", "1.500,00", dias },
                cut.Find("tbody tr").QuerySelectorAll("td").Select(td => td.TextContent));

            cut.FindAll("button").Single(b => b.TextContent == "Siguiente").Click();
            // Page two is a middle page, so both Anterior and Siguiente are shown.
            cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("button").Count), Espera);
            cut.FindAll("button").Single(b => b.TextContent == "Siguiente").Click();
            // The third page holds the remaining 5 rows, 12 + 12 + 5 = 29 invoices in all.
            cut.WaitForAssertion(() => Assert.Equal(5, cut.FindAll("tbody tr").Count), Espera);

            cut.Find("input").Input("ana");
            cut.WaitForAssertion(() => Assert.Equal(new[] { "F-00001", "F-00002", "F-00007", "F-00008" }, PrimeraColumna(cut)), Espera);
        }

        [Fact]
        public void SuplidoresDiasAtrasoListaLasComprasQueDebenConSuTotal()
        {
            CultureInfo.CurrentCulture = new CultureInfo("es-ES");
            var cut = Render<SuplidoresDiasAtraso>();
            cut.WaitForAssertion(() => Assert.Equal(12, cut.FindAll("tbody tr").Count), Espera);
            // The total owed to suppliers is rendered in the Spanish number format.
            Assert.Contains("90.125,00", cut.Markup);

            cut.FindAll("button").Single(b => b.TextContent == "Siguiente").Click();
            // The second page holds the two purchases left after the first 12.
            cut.WaitForAssertion(() => Assert.Equal(new[] { "C-0013", "C-0014" }, PrimeraColumna(cut)), Espera);

            cut.Find("input").Input("papeleria");
            cut.WaitForAssertion(() => Assert.Equal(new[] { "C-0004" }, PrimeraColumna(cut)), Espera);
        }

        [Fact]
        public void VentasPorRangoFechaMuestraLasVentasDelRangoYSusTotales()
        {
            var cut = Render<VentasPorRangoFecha>();
            // The same date is used for start and end, so the range covers that single day.
            cut.Find("input[type=date]").Change("2026-11-21");
            cut.FindAll("input[type=date]")[1].Change("2026-11-21");
            cut.Find("button").Click();
            cut.WaitForAssertion(() => Assert.Equal("ANULADO", cut.Find("tbody tr td:nth-child(4)").TextContent), Espera);

            cut.Find("input[type=date]").Change("2026-11-23");
            cut.FindAll("input[type=date]")[1].Change("2026-11-30");
            cut.Find("button").Click();
            // A range with no sales shows the empty-data message rather than a table.
            cut.WaitForAssertion(() => Assert.Contains("No hay datos disponibles para mostrar.", cut.Markup), Espera);

            cut.Find("input[type=date]").Change("2026-11-20");
            cut.FindAll("input[type=date]")[1].Change("2026-11-22");
            cut.Find("button").Click();
            cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll("tbody tr").Count), Espera);
            Assert.Equal(new[] { "CANCELADO", "PENDIENTE", "ANULADO", "CANCELADO" },
                cut.FindAll("tbody tr td:nth-child(4)").Select(td => td.TextContent));
            Assert.All(cut.FindAll("tbody tr td:nth-child(6)"), td => Assert.Equal("8250", td.TextContent));
            // The two disabled totals add up to the third: 2,950.00 + 3,500.00 = 6,450.00.
            Assert.Equal(new[] { "2,950.00", "3,500.00", "6,450.00" },
                cut.FindAll("input[disabled]").Select(i => i.GetAttribute("value")));

            // A range with no sales leaves no total of the previous one behind.
            cut.Find("input[type=date]").Change("2026-11-23");
            cut.FindAll("input[type=date]")[1].Change("2026-11-30");
            cut.Find("button").Click();
            cut.WaitForAssertion(() => Assert.Equal(new[] { "0.00", "0.00", "0.00" },
                cut.FindAll("input[disabled]").Select(i => i.GetAttribute("value"))), Espera);
        }

        [Fact]
        public void MostrarDineroModalMuestraElDineroDeCadaCajaAbiertaYCerrarVaAIndex()
        {
            var cut = Render<MostrarDineroModal>();
            // One card is shown per cash box, each with its formatted balance.
            cut.WaitForAssertion(() => Assert.Equal(new[] { "Caja 1: 2,500.00", "Caja 2: 2,950.00" },
                cut.FindAll(".tarjeta p").Select(p => p.TextContent)), Espera);

            cut.Find(".modal-footer button").Click();

            // Closing the modal navigates to /Index on the test host's base address.
            cut.WaitForAssertion(() => Assert.Equal("http://localhost/Index", Servicio<NavigationManager>().Uri), Espera);
        }
    }
}
