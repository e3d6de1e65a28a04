/*
 * Code-behind for an employee page limited to the "Administrador" role and reachable at two
 * routes. On startup it loads every employee from the service and keeps that full list in
 * listaEmpleadoOld. The table shows listaEmpleado, which is either that same list or a filtered
 * copy of it. One modal serves both creating and editing: the accion field set when the modal
 * opens decides whether submitting calls Guardar or Editar, and the list is then reloaded.
 * Uploaded images are scaled and stored on the employee as Base64, and the list can be exported to
 * CSV or Excel through JavaScript interop functions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BlazorCrud.Client.Helpers;
using BlazorCrud.Client.Services;
using BlazorCrud.Shared;
using CsvHelper;
using CurrieTechnologies.Razor.SweetAlert2;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace BlazorCrud.Client.Pages
{
    [Authorize(Roles = "Administrador")]
    [Route("/empleados")]
    [Route("/personas")]
    public partial class Empleados
    {
        [Inject]
        private NavigationManager navegacion { get; set; }

        [Inject]
        private IDepartamentoService departamentoService { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        [Inject]
        private IEmpleadoService empleadoService { get; set; }

        [Inject]
        private SweetAlertService Swal { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }
        private string titulo = string.Empty;
        private string btnTexto = string.Empty;
        private EmpleadoDTO empleado = new EmpleadoDTO();
        private List<DepartamentoDTO> listaDepartamento = new List<DepartamentoDTO>();
        /// <summary>
        /// OnValidSubmit only checks for "crear", so any other value, including "edit", sends the
        /// employee to Editar.
        /// </summary>
        private string accion = ""; //crear o editar

        /// <summary>
        /// An empty value shows the full list again.
        /// </summary>
        private string filtroEmpleado = "";
        /// <summary>
        /// Either the same object as listaEmpleadoOld or a filtered list built from it.
        /// </summary>
        private List<EmpleadoDTO> listaEmpleado;
        [Parameter]
        public int idEmpleadoEditar { get; set; }

        /// <summary>
        /// The departments are loaded after mostrarModal is set, so the dropdown can fill in after
        /// the modal has first rendered.
        /// </summary>
        private async Task MostrarModal(EmpleadoDTO emple)
        {
            btnTexto = "Actualizar Empleado";
            titulo = "Editar Empleado";
            accion = "edit";
            empleado = emple;
            mostrarModal = true;
            listaDepartamento = await departamentoService.Lista();
        }

        private async Task ModalCrearEmpleado()
        {
            btnTexto = "Registrar";
            titulo = "Crear Empleado";
            accion = "crear";
            // A fresh instance, so no earlier edit's id or data goes out with the new employee.
            empleado = new EmpleadoDTO();
            mostrarModal = true;
            listaDepartamento = await departamentoService.Lista();
            // Set after the await, so a new employee's hire date defaults to today.
            empleado.FechaContrato = DateTime.Today;
        }

        private void FecharModal()
        {
            mostrarModal = false;
        }

        private bool mostrarModal;
        private void RegistrarCliente()
        {
        }

        private void ShowModal()
        {
            showModal = true;
        }

        private void hideModal()
        {
            showModal = false;
        }
        private void ShowModal2()
        {
            showModal2 = true;
        }

        private void hideModal2()
        {
            showModal2 = false;
        }

        /// <summary>
        /// The full list as last loaded, which filtering always reads from.
        /// </summary>
        private List<EmpleadoDTO> listaEmpleadoOld;
        private bool showModal;

        private bool showModal2;

        private string imagePath;

        private string imagenUrl;
        public string Imagen64;

        private string innerText = string.Empty;

        private string nombreCompleto;
        private string departamento;
        private decimal sueldo;
        private DateTime fechaContrato;


        /// <summary>
        /// Copies one employee's fields for display; if Departamento is null, reading Nombre
        /// throws. The data URL is labeled image/png whatever format the stored Base64 holds.
        /// </summary>
        public void MoverDatos(EmpleadoDTO empleado)
        {
            nombreCompleto = empleado.NombreCompleto;
            departamento = empleado.Departamento.Nombre;
            sueldo = empleado.Sueldo;
            fechaContrato = empleado.FechaContrato;
            imagenUrl = $"data:image/png;base64,{empleado.ImagenBase64}";
        }

        protected override async Task OnInitializedAsync()
        {
            listaEmpleado = await empleadoService.Lista();
            // Both fields start out pointing at the same list object.
            listaEmpleadoOld = listaEmpleado;
        }

        private void BuscarEmpleado(ChangeEventArgs e)
        {
            filtroEmpleado = e.Value.ToString();
            FiltrarEmpleados();
        }

        /// <summary>
        /// Matches the filter as a substring of NombreCompleto, ignoring case. For example, "ana"
        /// matches "Mariana López". Where builds a new list, so listaEmpleadoOld is left unchanged.
        /// </summary>
        private async Task FiltrarEmpleados()
        {

            if (string.IsNullOrEmpty(filtroEmpleado))
            {
                listaEmpleado = listaEmpleadoOld;
            }
            else
            {
                listaEmpleado = listaEmpleadoOld.Where(e => e.NombreCompleto.Contains(filtroEmpleado, StringComparison.OrdinalIgnoreCase)).ToList();
            }

        }

        /// <summary>
        /// Reads the whole file into memory and keeps it as Base64 in imagePath; a file over 512000
        /// bytes makes the stream read throw.
        /// </summary>
        private async Task HandleFileChange(InputFileChangeEventArgs e)
        {
            var imageFile = e.File;

            if (imageFile != null)
            {
                // Lee los datos del archivo de imagen y conviértelos en una cadena Base64.

                using (var stream = imageFile.OpenReadStream(maxAllowedSize: 512000)) // Ajusta el tamaño máximo según tus necesidades.
                {

                    using (var memoryStream = new MemoryStream())
                    {
                        await stream.CopyToAsync(memoryStream);
                        var imageBytes = memoryStream.ToArray();
                        imagePath = Convert.ToBase64String(imageBytes);
                    }
                }
            }

        }

        private async Task OnFileChange(InputFileChangeEventArgs e)
        {
            FileInfo fileInfo = new FileInfo(e.File.Name);

            // The extension check ignores case but needs ".jpg" or ".png" as a substring, so
            // "foto.jpeg" is rejected because ".jpeg" does not contain ".jpg".
            if (fileInfo.Extension.ToLower().Contains(".jpg") || fileInfo.Extension.ToLower().Contains(".png"))
            {
                // The MIME type keeps the extension's original case: "foto.PNG" gives "image/PNG".
                string tipo = "image/" + fileInfo.Extension.Replace(".", "");
                // Asks the browser to scale the image to fit within 450 by 300 pixels.
                var imagen = await e.File.RequestImageFileAsync(tipo, 450, 300);

                // The buffer is sized to the scaled image and filled over as many reads as it takes;
                // reading stops with an exception above 512000 bytes.
                var buffer = new byte[imagen.Size];
                using var stream = imagen.OpenReadStream(512000);
                await stream.ReadExactlyAsync(buffer);

                // Imagen64 holds a full data URL for the preview, while the DTO keeps only the
                // bare Base64 text.
                Imagen64 = $"data:{tipo};base64,{Convert.ToBase64String(buffer)}";
                this.empleado.ImagenBase64 = Convert.ToBase64String(buffer);

            }


        }


        /// <summary>
        /// Nothing changes if the user cancels or the service returns false. On success the id is
        /// dropped from both lists, so the visible view and the filter source stay in step.
        /// </summary>
        private async Task Eliminar(int id)
        {
            var ConfirmarResult = await Swal.FireAsync(new SweetAlertOptions
            {
                Title = "Eliminar Empleado",
                Text = "Deseas eliminar el empleado?",
                Icon = SweetAlertIcon.Question,
                ShowCancelButton = true

            });

            if (ConfirmarResult.IsConfirmed)
            {
                var result = await empleadoService.Eliminar(id);
                if (result)
                {
                    listaEmpleado = listaEmpleado.FindAll(e => e.IdEmpleado != id);
                    listaEmpleadoOld = listaEmpleadoOld?.FindAll(e => e.IdEmpleado != id);
                }
            }
        }

        /// <summary>
        /// The CsvWriter is disposed before ToArray so its buffered text reaches memoryStream. Its
        /// leaveOpen argument is false, so the writer and stream are closed too, but
        /// MemoryStream.ToArray still works after disposal. The bytes go to the JS function
        /// saveAsFile as Base64.
        /// </summary>
        private async Task ExportarCsv1()
        {


            using (var memoryStream = new MemoryStream())
            {

                using (var writer = new StreamWriter(memoryStream))

                {
                    using (var csv = new CsvWriter(writer, System.Globalization.CultureInfo.InvariantCulture, false))
                    {
                        csv.WriteRecords(listaEmpleado);
                    }
                    var bytes = memoryStream.ToArray();
                    await Js.InvokeVoidAsync("saveAsFile", "Listado.csv", Convert.ToBase64String(bytes));
                }
            }





        }
        /// <summary>
        /// A nonzero result from the service counts as success and leads to a navigation to
        /// /empleados. The modal is closed and the list reloaded whatever the result was.
        /// </summary>
        private async Task OnValidSubmit()
        {

            int result = 0;
            if (accion == "crear")
            {
                result = await empleadoService.Guardar(empleado);
            }
            else
            {
                result = await empleadoService.Editar(empleado);
            }

            if (result != 0)
            {
                if (!string.IsNullOrEmpty(imagePath))
                {
                    var imageBytes = Convert.FromBase64String(empleado.ImagenBase64);
                }
                navegacion.NavigateTo("/empleados", false);
            }
            FecharModal();
            listaEmpleado = await empleadoService.Lista();
            // Both lists are reset to the fresh data, so the table shows every employee even if
            // filter text remains.
            listaEmpleadoOld = listaEmpleado;
        }

        private async Task ObtenerInnerText()
        {
            // Fetches the inner text of the element identified by "encabezado" through the JS
            // function obtenerInnerText.
            innerText = await Js.InvokeAsync<string>("obtenerInnerText", "encabezado");
        }


        /// <summary>
        /// Builds the same CSV as ExportarCsv1 but hands the raw bytes to the GuardarComo helper on
        /// IJSRuntime instead of Base64 text.
        /// </summary>
        private void ExportarCsv()
        {


            using (var memoryStream = new MemoryStream())
            {

                using (var writer = new StreamWriter(memoryStream))

                {
                    using (var csv = new CsvWriter(writer, System.Globalization.CultureInfo.InvariantCulture, false))
                    {
                        csv.WriteRecords(listaEmpleado);
                    }
                    var bytes = memoryStream.ToArray();
                    Js.GuardarComo("Listado.csv", bytes);
                }
            }
        }

        

        private void ExportarExcel()
        {
            using (ExcelPackage excel = new ExcelPackage())
            {
                excel.Workbook.Worksheets.Add("Persona");
            }
        }

        /// <summary>
        /// Row 1 is a merged title across A to D, row 2 holds bold column headers on a light green
        /// fill, and employees fill rows from 3 down. For example, three employees occupy rows 3 to
        /// 5.
        /// </summary>
        private async Task ExportarExcel2()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Crear el documento Excel en el MemoryStream
                using (ExcelPackage excel = new ExcelPackage(memoryStream))
                {

                    //Modificar encabezados
                    var hoja = excel.Workbook.Worksheets.Add("Sheet1");

                    var celdaCombinada = hoja.Cells["A1:D1"];

                    celdaCombinada.Merge = true;
                    celdaCombinada.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    celdaCombinada.Value = "Encabezado Combinado A-D ";
                    celdaCombinada.Style.Font.Size = 25;
                    celdaCombinada.Style.Font.Bold = true;

                    hoja.Cells["A2"].Value = "Nombre Completo";
                    hoja.Cells["B2"].Value = "Departamento";

                    hoja.Cells["C2"].Value = "Sueldo";
                    hoja.Cells["D2"].Value = "Fecha de Contrato";

                    ExcelRange Rng = hoja.Cells["A2:D2"];

                    // Column width is set once on the sheet default, not per column.
                    hoja.DefaultColWidth = 25;
                    Rng.Style.Font.Bold = true;
                    Rng.Style.Font.Color.SetColor(System.Drawing.Color.Black);
                    Rng.Style.Fill.PatternType = OfficeOpenXml.Style.ExcelFillStyle.Solid;
                    Rng.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.LightGreen);

                    int fila = 3;

                    foreach (EmpleadoDTO empleado in listaEmpleado)
                    {
                        hoja.Cells[fila, 1].Value = empleado.NombreCompleto;
                        hoja.Cells[fila, 2].Value = empleado.Departamento.Nombre;
                        hoja.Cells[fila, 3].Value = empleado.Sueldo;
                        // The date is written as formatted text rather than as a date value.
                        hoja.Cells[fila, 4].Value = empleado.FechaContrato.ToString("dd-MM-yyyy");
                        fila++;
                    }



                    // Save writes the package into memoryStream; it must run before ToArray, or
                    // the stream holds no workbook.
                    excel.Save();
                }


                var bytes = memoryStream.ToArray();
                // The file name carries the current date, for example "Listado 05-03-2024.xlsx".
                await Js.InvokeVoidAsync("saveAsFile", $"Listado {DateTime.Now.ToString("dd-MM-yyyy")}.xlsx", Convert.ToBase64String(bytes));


            }
        }


        /// <summary>
        /// Only the file name is sent; the JS function exportToExcel builds the spreadsheet on the
        /// browser side.
        /// </summary>
        private async Task ExportarTablaExcel()
        {
            await Js.InvokeVoidAsync("exportToExcel", "Listado " + DateTime.Now.ToString("dd-MM-yyyy"));

        }


        //-----------------------------------Clientes

        private class Cliente
        {
            public string Nome { get; set; }
            public string Email { get; set; }
        }

        private Cliente cliente = new Cliente();

    }
}
