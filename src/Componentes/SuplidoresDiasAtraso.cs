/*
 * Shows supplier invoices still owed with their days overdue, loaded once through
 * `IClienteService.ListaSuplidores`, searchable by name and paged twelve rows at a time. Every
 * change of search text or page goes through `UpdateFilteredClients`, which recomputes the visible
 * slice, the filtered count used by the pager and the debt total; `BuildRenderTree` only reads
 * those fields. The total sums the whole loaded list, so it stays the same while searching.
 * Amounts are displayed with dot thousands separators and comma decimals.
 */
using BlazorCrud.Client.Pages;
using BlazorCrud.Client.Services;
using BlazorCrud.Shared;

using CurrieTechnologies.Razor.SweetAlert2;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

using System.Globalization;


namespace BlazorCrud.Client.Componentes
{
    [Route("/SuplidoresDiasAtraso")]
    [Authorize(Roles = "Administrador")]

    public class SuplidoresDiasAtraso : ComponentBase
    {
        [Inject] private IClienteService lsClientes { get; set; }



        [Inject] private SweetAlertService? Swal { get; set; }

        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Sum of `DEUDA` over every loaded supplier row, independent of the search filter and the
        /// current page.
        /// </summary>
        private decimal totalDeudaTotal;
        List<SuplidoresDTO> listaSuplidores = new List<SuplidoresDTO>();
        /// <summary>
        /// Holds only the rows of the current page, at most `pageSize` of them, not every match of
        /// the filter.
        /// </summary>
        private List<SuplidoresDTO> filteredSuplidores = new List<SuplidoresDTO>();
        private string filtro = "";
        private int pageSize = 12; // Número de filas por página
        private int currentPage = 1;
        /// <summary>
        /// Number of rows matching the filter before paging; the pager derives the page count from
        /// it.
        /// </summary>
        private int totalItems = 0;

        private const string Estilos =
            "<style>\r\n    .pagination {\r\n        text-align: center;\r\n    }\r\n\r\n" +
            "    .pagination-button {\r\n        background-color: #65D80B;\r\n        color: black;\r\n        border: none;\r\n        padding: 10px 15px;\r\n        margin: 5px;\r\n        border-radius: 5px;\r\n        cursor: pointer;\r\n        transition: background-color 0.3s;\r\n    }\r\n\r\n" +
            "        .pagination-button:hover {\r\n            background-color: #5EEC2E;\r\n        }\r\n\r\n" +
            "    .active {\r\n        background-color: #0056b3;\r\n    }\r\n\r\n\r\n" +
            "    /* Estilo para el campo de búsqueda */\r\n" +
            "    .search-input {\r\n        width: 100%;\r\n        padding: 8px;\r\n        border: 1px solid #ccc;\r\n        border-radius: 5px;\r\n        font-size: 16px;\r\n        margin-bottom: 10px;\r\n        outline: none;\r\n        transition: border-color 0.2s;\r\n    }\r\n\r\n" +
            "        .search-input::placeholder {\r\n            color: #aaa;\r\n        }\r\n\r\n" +
            "        .search-input:focus {\r\n            border-color: #007bff;\r\n        }\r\n\r\n" +
            "    .centered-title {\r\n        text-align: center; /* Centrar horizontalmente */\r\n        margin: 0; /* Eliminar el margen superior para centrar verticalmente */\r\n        padding: 20px 0; /* Espaciado superior e inferior para centrar verticalmente */\r\n    }\r\n" +
            "</style>\r\n<div></div>\r\n  ";

        private const string EncabezadoTabla =
            "<thead><tr><th>COD_COMPRA</th>\r\n                <th>NO. FACTURA</th>\r\n                <th>FECHA</th>\r\n                <th>NOMBRE</th>\r\n                <th>RNC</th>\r\n                <th>DEUDA</th>\r\n                <th>DIAS DE ATRASO</th></tr></thead>\r\n        ";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h4 class=\"centered-title\">FACTURAS PENDIENTES x PAGAR CON DIAS DE ATRASO</h4>\r\n\r\n");
            builder.AddMarkupContent(1, Estilos);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "table-responsive");
            builder.AddMarkupContent(4, "<label style=\"font-size: 18px\">Buscar</label>\r\n    ");

            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "text");
            builder.AddAttribute(7, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, BuscarSuplidores));
            builder.AddAttribute(8, "placeholder", "Buscar por nombre");
            builder.AddAttribute(9, "class", "search-input");
            // `oninput` runs the search on each keystroke, while this value/onchange pair binds
            // `filtro` and assigns it again on change; `SetUpdatesAttributeName` lets the renderer
            // keep the DOM value in step with `filtro`.
            builder.AddAttribute(10, "value", BindConverter.FormatValue(filtro));
            builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, valor => filtro = valor, filtro));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.AddMarkupContent(12, "\r\n    ");
            builder.AddMarkupContent(13, "<label style=\"font-size: 25px\">TOTAL DEUDA:</label>\r\n    ");
            builder.OpenElement(14, "label");
            builder.AddAttribute(15, "style", "font-size: 25px; color: red; font-weight: bold;");
            builder.AddContent(16, FormatearMonto(totalDeudaTotal));
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n       \r\n    ");

            builder.OpenElement(18, "table");
            builder.AddAttribute(19, "class", "excel-table");
            builder.AddMarkupContent(20, EncabezadoTabla);
            builder.OpenElement(21, "tbody");
            // Each cell consumes three sequence numbers (td, style, content), so cells start four
            // apart: 23, 27, … 47, whose block ends at 49 and leaves 50 free for the markup after
            // the table.
            foreach (var suplidor in filteredSuplidores)
            {
                builder.OpenElement(22, "tr");
                AgregarCelda(builder, 23, suplidor.CODIGO_COM);
                AgregarCelda(builder, 27, suplidor.FACTURANo);
                AgregarCelda(builder, 31, suplidor.FECHA);
                AgregarCelda(builder, 35, suplidor.NOMBRE);
                AgregarCelda(builder, 39, suplidor.RNC);
                // Only the debt is formatted; the other values go through `AddContent` as objects
                // and render with their default string form.
                AgregarCelda(builder, 43, FormatearMonto(suplidor.DEUDA));
                AgregarCelda(builder, 47, suplidor.DIASATRASO);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(50, "\r\n\r\n");

            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "pagination");
            // Pager buttons follow the same bounds as `PreviousPage` and `NextPage`. With 25
            // matches, ceil(25 / 12) = 3 pages, so Siguiente shows on pages 1 and 2. With 0
            // matches, ceil gives 0 and neither button appears.
            if (currentPage > 1)
            {
                builder.OpenElement(53, "button");
                builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviousPage));
                builder.AddAttribute(55, "class", "pagination-button");
                builder.AddContent(56, "Anterior");
                builder.CloseElement();
            }
            if (currentPage < Math.Ceiling((double)totalItems / pageSize))
            {
                builder.OpenElement(57, "button");
                builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextPage));
                builder.AddAttribute(59, "class", "pagination-button");
                builder.AddContent(60, "Siguiente");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one `td` using `secuencia`, `secuencia + 1` and `secuencia + 2`, which is why
        /// callers space their numbers four apart.
        /// </summary>
        private static void AgregarCelda(RenderTreeBuilder builder, int secuencia, object valor)
        {
            builder.OpenElement(secuencia, "td");
            builder.AddAttribute(secuencia + 1, "style", "font-size: 12px");
            builder.AddContent(secuencia + 2, valor);
            builder.CloseElement();
        }

        private static string FormatearMonto(decimal monto)
        {
            // Swaps the invariant culture's separators through a placeholder, whatever the browser's
            // culture: 1,234.50 becomes 1.234,50.
            return string.Format(CultureInfo.InvariantCulture, "{0:N2}", monto).Replace(",", "X").Replace(".", ",").Replace("X", ".");
        }

        protected override async Task OnInitializedAsync()
        {


            // The list is loaded once per component instance; searching and paging work on this
            // in-memory copy without calling the service again.
            await CargarListaSuplidores();
        }
        private async Task CargarListaSuplidores()
        {
            listaSuplidores = await lsClientes.ListaSuplidores();
            // Fills the first page and the total immediately, so the initial render after the load
            // shows data without waiting for user input.
            UpdateFilteredClients();
        }
        /// <summary>
        /// Writes each loaded supplier's name and debt to the console, followed by the total that
        /// the last `UpdateFilteredClients` call computed; nothing is added to the page.
        /// </summary>
        public async Task GenerarReporteClien()
        {
            // Aquí generamos el reporte con los datos recibidos del servidor
            Console.WriteLine("Generando Reporte de Clientes con Deudas Pendientes...");

            // Iteramos a través de la lista de datos recibida del servidor y generamos el reporte
            foreach (var cliente in listaSuplidores)
            {
                Console.WriteLine($"Cliente: {cliente.NOMBRE}, Deuda: {cliente.DEUDA}");
            }

            Console.WriteLine($"Total deuda de clientes: {totalDeudaTotal}");
        }



        void BuscarSuplidores(ChangeEventArgs e)
        {
            filtro = e.Value.ToString();
            // Without this reset a narrower filter could leave the page out of range: on page 3
            // with 5 matches, Skip(24) would return no rows.
            currentPage = 1; // Reiniciar la paginación al buscar
            UpdateFilteredClients();
        }

        void UpdateFilteredClients()
        {
            // An empty filter keeps every row; otherwise a row stays when `NOMBRE` contains the
            // text in any letter case.
            var filtrados = listaSuplidores
                .Where(c => string.IsNullOrEmpty(filtro) || c.NOMBRE.Contains(filtro, StringComparison.OrdinalIgnoreCase))
                .ToList();

            // Page `n` skips `(n - 1) * 12` rows and takes the next 12, so page 2 shows matches 13
            // to 24 and the last page may be shorter.
            filteredSuplidores = filtrados
                .Skip((currentPage - 1) * pageSize)
                .Take(pageSize)
                .ToList();

            // Actualiza el total de elementos para la paginación
            totalItems = filtrados.Count;

            // Calcula el total de la deuda total
            totalDeudaTotal = listaSuplidores.Sum(c => c.DEUDA);
        }


        void PreviousPage()
        {
            // Repeats the render condition, so a stale click cannot move below page 1.
            if (currentPage > 1)
            {
                currentPage--;
                UpdateFilteredClients();
            }
        }

        void NextPage()
        {
            // Same ceiling as the render check: with 24 matches there are exactly 2 pages, and
            // page 2 cannot advance.
            if (currentPage < Math.Ceiling((double)totalItems / pageSize))
            {
                currentPage++;
                UpdateFilteredClients();
            }
        }
        /// <summary>
        /// Sets the page without bounds checks; a page past the end makes `Skip` yield an empty
        /// slice rather than an error.
        /// </summary>
        void ChangePage(int page)
        {
            currentPage = page;
            UpdateFilteredClients();
        }

    }
}
