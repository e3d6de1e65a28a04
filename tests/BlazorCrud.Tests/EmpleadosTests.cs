/*
 * Drives the Empleados page and the Empleado form through bUnit, then checks both the markup and,
 * through IEmpleadoService, what the server holds. xUnit makes a new instance for each test, so
 * every test starts from the same seeded employees: Laura Pichardo, Ramon Abreu and Mariana
 * Tavarez, with the first two at ids 1 and 2. Lista waits for their rows before a test acts.
 */
using BlazorCrud.Client.Componentes;
using BlazorCrud.Client.Pages;
using BlazorCrud.Client.Services;
using BlazorCrud.Shared;
using Bunit;
using CurrieTechnologies.Razor.SweetAlert2;
using Microsoft.AspNetCore.Components;
using OfficeOpenXml;
using Xunit;

namespace BlazorCrud.Tests
{
    public class EmpleadosTests : ConServidor
    {
        private IRenderedComponent<Empleados> Lista()
        {
            var cut = Render<Empleados>();
            // WaitForAssertion retries until the assertion passes or Espera runs out, which covers
            // the page's asynchronous load.
            cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("#genesis tbody tr").Count), Espera);
            return cut;
        }

        /// <summary>
        /// Takes the second cell of each row, the name; the row check below skips the first cell
        /// too.
        /// </summary>
        private static string[] Nombres(IRenderedComponent<Empleados> cut) =>
            cut.FindAll("#genesis tbody tr td:nth-child(2)").Select(td => td.TextContent).ToArray();

        [Fact]
        public void ListaCadaEmpleadoConSuDepartamentoYBuscaPorNombre()
        {
            var cut = Lista();
            // The expected sueldo and date texts depend on the invariant culture that ConServidor
            // sets.
            Assert.Equal(new[] { "Laura Pichardo", "Ventas", "35000", "01/03/2024" },
                cut.Find("#genesis tbody tr").QuerySelectorAll("td").Skip(1).Take(4).Select(td => td.TextContent));
            Assert.StartsWith("data:image/png;base64,iVBOR", cut.Find("#genesis img").GetAttribute("src"));

            // Upper-case MAR still finds Mariana Tavarez, so the filter ignores case, and no other
            // seeded name contains it.
            cut.Find("input[placeholder='Buscar empleado...']").Input("MAR");
            cut.WaitForAssertion(() => Assert.Equal(new[] { "Mariana Tavarez" }, Nombres(cut)), Espera);

            cut.Find("input[placeholder='Buscar empleado...']").Input("");
            cut.WaitForAssertion(() => Assert.Equal(3, Nombres(cut).Length), Espera);
        }

        [Fact]
        public async Task NuevoEmpleadoRechazaElFormularioVacioYGuardaElCompleto()
        {
            var cut = Lista();
            // The green button opens the create form; four options mean the department list has
            // loaded before the form is used.
            cut.Find("a.btn-success").Click();
            cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll("select option").Count), Espera);

            cut.Find("form").Submit();
            // Three messages, one per EmpleadoDTO rule: name Required, department Range and sueldo
            // Range. Both ranges fail because the defaults are 0.
            cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll(".validation-message").Count), Espera);

            cut.Find(".modal-body input.form-control").Change("Pedro Nuevo");
            // Option value 2 is the department id that comes back below named Cobros.
            cut.Find("select").Change("2");
            cut.Find("input[type=number]").Change("30000");
            cut.Find("form").Submit();

            cut.WaitForAssertion(() => Assert.Equal("Pedro Nuevo", Nombres(cut).Last()), Espera);
            var guardado = await Servicio<IEmpleadoService>().Buscar(4);
            Assert.Equal(("Cobros", 30000), (guardado.Departamento.Nombre, guardado.Sueldo));
        }

        [Fact]
        public async Task ElLapizEditaLaFila()
        {
            var cut = Lista();
            // The first row's pencil edits Laura Pichardo, id 1, as the server check below
            // confirms.
            cut.Find("#genesis tbody tr a.btn-primary").Click();
            cut.WaitForAssertion(() => Assert.Equal("Editar Empleado", cut.Find(".modal-title").TextContent), Espera);

            cut.Find(".modal-body input.form-control").Change("Laura Editada");
            cut.Find("form").Submit();

            cut.WaitForAssertion(() => Assert.Equal("Laura Editada", Nombres(cut)[0]), Espera);
            Assert.Equal("Laura Editada", (await Servicio<IEmpleadoService>().Buscar(1)).NombreCompleto);

            // Nuevo Empleado after an edit opens an empty form, not the edited employee.
            cut.Find("a.btn-success").Click();
            cut.WaitForAssertion(() => Assert.Equal("Crear Empleado", cut.Find(".modal-title").TextContent), Espera);
            // No value attribute means the name box is empty instead of keeping the edited name.
            Assert.Null(cut.Find(".modal-body input.form-control").GetAttribute("value"));
        }

        [Fact]
        public async Task LaPapeleraBorraSoloSiSeConfirma()
        {
            // Every Swal.fire call goes to this handler; the result set before each click is what
            // the dialog answers.
            var confirmar = JSInterop.Setup<SweetAlertResult>("Swal.fire", _ => true);
            var cut = Lista();

            confirmar.SetResult(new SweetAlertResult { IsConfirmed = false });
            // Index 2 is the third row's bin, Mariana Tavarez; declining leaves all three
            // employees on the server.
            cut.FindAll("#genesis .btn-danger")[2].Click();
            cut.WaitForAssertion(() => Assert.Single(JSInterop.Invocations, i => i.Identifier == "Swal.fire"), Espera);
            Assert.Equal(3, (await Servicio<IEmpleadoService>().Lista()).Count);

            confirmar.SetResult(new SweetAlertResult { IsConfirmed = true });
            cut.FindAll("#genesis .btn-danger")[2].Click();

            cut.WaitForAssertion(() => Assert.Equal(new[] { "Laura Pichardo", "Ramon Abreu" }, Nombres(cut)), Espera);
            Assert.Equal(2, (await Servicio<IEmpleadoService>().Lista()).Count);
        }

        [Fact]
        public void ElCarnetMuestraNombreYDepartamento()
        {
            var cut = Lista();
            cut.FindAll("#genesis tbody tr")[1].QuerySelector(".oi-person").ParentElement.Click();

            // FindAll returns document order, so the card's name heading comes before its
            // department heading.
            cut.WaitForAssertion(() => Assert.Equal(new[] { "Ramon Abreu", "Cobros" },
                cut.FindAll(".tarjeta h3, .tarjeta h2").Select(h => h.TextContent)), Espera);
        }

        [Fact]
        public void ExportExcelDescargaElTituloLosEncabezadosYUnaFilaPorEmpleado()
        {
            var cut = Lista();
            cut.FindAll("button").Single(b => b.TextContent == "Export Excel").Click();

            // Waits for the download call, then reads its two arguments: the file name and the
            // workbook as Base64.
            cut.WaitForAssertion(() => JSInterop.VerifyInvoke("saveAsFile"), Espera);
            var descarga = JSInterop.VerifyInvoke("saveAsFile").Arguments;
            Assert.Equal($"Listado {DateTime.Now:dd-MM-yyyy}.xlsx", descarga[0]);
            using var excel = new ExcelPackage(new MemoryStream(Convert.FromBase64String((string)descarga[1])));
            var hoja = excel.Workbook.Worksheets["Sheet1"];
            Assert.Equal("Encabezado Combinado A-D ", hoja.Cells["A1"].Value);
            // Row 2 holds the headers and row 5 holds Mariana Tavarez, the third employee, with
            // her date as dd-MM-yyyy.
            Assert.Equal(new[] { "Nombre Completo", "Departamento", "Sueldo", "Fecha de Contrato" },
                Enumerable.Range(1, 4).Select(c => hoja.Cells[2, c].Text));
            Assert.Equal(new[] { "Mariana Tavarez", "Contabilidad", "42000", "10-07-2023" },
                Enumerable.Range(1, 4).Select(c => hoja.Cells[5, c].Text));
            Assert.Null(hoja.Cells[6, 1].Value);
        }

        [Fact]
        public void ExportarExcel2YBotonLlamanASusFunciones()
        {
            var cut = Lista();
            cut.FindAll("button").Single(b => b.TextContent == "Exportar Excel2").Click();
            cut.WaitForAssertion(() => JSInterop.VerifyInvoke("exportToExcel"), Espera);
            Assert.Equal($"Listado {DateTime.Now:dd-MM-yyyy}", JSInterop.VerifyInvoke("exportToExcel").Arguments[0]);

            // Console output is captured to catch the Boton component's click message, and
            // restored in finally so later tests write to the real console.
            var original = Console.Out;
            var consola = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(consola));
            try
            {
                cut.FindComponent<Boton>().Find("button").Click();
                cut.WaitForAssertion(() => Assert.Contains("Se hizo clic en el botón del componente", consola.ToString()), Espera);
            }
            finally
            {
                Console.SetOut(original);
            }
        }

        [Fact]
        public async Task EmpleadoCreaSinIdYEditaConId()
        {
            // Renders the form alone, without the list page, in create mode because no id is
            // passed.
            var nuevo = Render<Empleado>();
            nuevo.WaitForAssertion(() => Assert.Equal(4, nuevo.FindAll("option").Count), Espera);
            nuevo.Find("form").Submit();
            nuevo.WaitForAssertion(() => Assert.Equal(3, nuevo.FindAll(".validation-message").Count), Espera);
            nuevo.Find("input.form-control").Change("Ana Nueva");
            nuevo.Find("select").Change("3");
            nuevo.Find("input[type=number]").Change("25000");
            nuevo.Find("form").Submit();
            // Saving navigates to empleados, which bUnit's NavigationManager resolves to this
            // absolute address.
            nuevo.WaitForAssertion(() => Assert.Equal("http://localhost/empleados", Servicio<NavigationManager>().Uri), Espera);
            Assert.Equal("Contabilidad", (await Servicio<IEmpleadoService>().Buscar(4)).Departamento.Nombre);

            var edicion = Render<Empleado>(p => p.Add(e => e.idEmpleadoEditar, 2));
            edicion.WaitForAssertion(() => Assert.Equal("Ramon Abreu", edicion.Find("input.form-control").GetAttribute("value")), Espera);
            edicion.Find("input[type=number]").Change("31000");
            edicion.Find("form").Submit();
            edicion.WaitForAssertion(async () => Assert.Equal(31000, (await Servicio<IEmpleadoService>().Buscar(2)).Sueldo), Espera);
            Assert.Equal("empleados", edicion.Find("a.btn-warning").GetAttribute("href"));
            // For unknown ids the service throws, and Buscar's message is the server's Mensaje.
            Assert.Equal("No existe el empleado 9", (await Assert.ThrowsAsync<Exception>(() => Servicio<IEmpleadoService>().Buscar(9))).Message);
            await Assert.ThrowsAsync<Exception>(() => Servicio<IEmpleadoService>().Editar(new EmpleadoDTO { IdEmpleado = 9 }));
            await Assert.ThrowsAsync<Exception>(() => Servicio<IEmpleadoService>().Eliminar(9));
        }
    }
}
