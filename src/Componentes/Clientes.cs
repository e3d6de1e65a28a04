/*
 * Shows an "Administrador"-only page that loads the client debt list once at startup, then filters
 * it by name and shows twelve rows per page. The render tree is built by hand: a title and styles,
 * a search box, a debt total label, a table of the current page, and previous and next buttons.
 * Loading, typing in the search box and paging each call UpdateFilteredClients. That method
 * rebuilds the visible slice and the match count the buttons depend on. Money is shown with dots
 * for thousands and a comma for decimals, whatever the browser's culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BlazorCrud.Client.Services;
using BlazorCrud.Shared;
using CurrieTechnologies.Razor.SweetAlert2;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace BlazorCrud.Client.Componentes
{
    [Authorize(Roles = "Administrador")]
    [Route("/Clientes")]
    public class Clientes : ComponentBase
    {
        [Inject] private IClienteService lsClientes { get; set; }
        [Inject] private SweetAlertService Swal { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// listaClientes keeps every loaded row, while filteredClients holds only the page slice
        /// that the table renders.
        /// </summary>
        List<ClienteDTO> listaClientes = new List<ClienteDTO>();
        List<ClienteDTO> filteredClients = new List<ClienteDTO>();
        string filtro = "";
        /// <summary>
        /// currentPage starts at 1, and (currentPage - 1) * pageSize gives the number of matches to
        /// skip. totalItems counts every name match, not just the slice, so the next button can
        /// tell whether another page exists.
        /// </summary>
        int pageSize = 12;
        int currentPage = 1;
        int totalItems;
        decimal totalDeudaTotal;

        /// <summary>
        /// This block goes in as raw markup ahead of the table, so its class names must match the
        /// ones the render tree adds further down.
        /// </summary>
        private const string Estilos = @"<style>
    .pagination {
        text-align: center;
    }

    .pagination-button {
        background-color: #007bff;
        color: white;
        border: none;
        padding: 10px 15px;
        margin: 5px;
        border-radius: 5px;
        cursor: pointer;
        transition: background-color 0.3s;
    }

        .pagination-button:hover {
            background-color: #0056b3;
        }

    .active {
        background-color: #0056b3;
    }


    /* Estilo para el campo de búsqueda */
    .search-input {
        width: 100%;
        padding: 8px;
        border: 1px solid #ccc;
        border-radius: 5px;
        font-size: 16px;
        margin-bottom: 10px;
        outline: none;
        transition: border-color 0.2s;
    }

        .search-input::placeholder {
            color: #aaa;
        }

        .search-input:focus {
            border-color: #007bff;
        }

    .centered-title {
        text-align: center; /* Centrar horizontalmente */
        margin: 0; /* Eliminar el margen superior para centrar verticalmente */
        padding: 20px 0; /* Espaciado superior e inferior para centrar verticalmente */
    }
</style>
<div></div>
  ";

        /// <summary>
        /// The sequence numbers are fixed constants that Blazor uses to diff renders. The rows
        /// inside the loop reuse the same numbers because each number marks a position in the code,
        /// not an instance.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h4 class=\"centered-title\">CLIENTES CON DEUDAS PENDIENTES</h4>\r\n\r\n");
            builder.AddMarkupContent(1, Estilos);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "table-responsive");
            builder.AddMarkupContent(4, "<label style=\"font-size: 18px\">Buscar</label>\r\n    ");

            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "text");
            // oninput filters on every keystroke and goes back to page one. The onchange binder
            // only stores filtro when the field commits, and it does not re-filter.
            builder.AddAttribute(7, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, BuscarClientes));
            builder.AddAttribute(8, "placeholder", "Buscar por nombre");
            builder.AddAttribute(9, "class", "search-input");
            builder.AddAttribute(10, "value", BindConverter.FormatValue(filtro));
            builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, (string valor) => filtro = valor, filtro));
            // This tells the renderer that the binder above owns the value attribute, so the typed
            // text and filtro stay in step.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.AddMarkupContent(12, "\r\n    ");
            builder.AddMarkupContent(13, "<label style=\"font-size: 18px\">Total Deuda:</label>\r\n    ");
            builder.OpenElement(14, "label");
            builder.AddAttribute(15, "style", "font-size: 18px; color: #007bff; font-weight: bold;");
            // N2 formats with the invariant culture's separators, whatever the browser's culture,
            // then the three Replace calls swap them via a placeholder: 1234567.5 becomes
            // "1,234,567.50" and then "1.234.567,50". Swapping directly would merge the two
            // separators, so the "X" step is needed.
            builder.AddContent(16, String.Format(CultureInfo.InvariantCulture, "{0:N2}", totalDeudaTotal).Replace(",", "X").Replace(".", ",").Replace("X", "."));
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n\r\n\r\n    ");

            builder.OpenElement(18, "table");
            builder.AddAttribute(19, "class", "excel-table");
            builder.AddMarkupContent(20, "<thead><tr><th>Nombre Cliente</th>\r\n                <th>Telefono</th>\r\n                <th>Deuda</th></tr></thead>\r\n        ");
            builder.OpenElement(21, "tbody");
            // Only the current slice is iterated, so a search with no matches leaves the body
            // empty.
            foreach (var cliente in filteredClients)
            {
                builder.OpenElement(22, "tr");

                builder.OpenElement(23, "td");
                builder.AddAttribute(24, "style", "font-size: 12px");
                builder.AddContent(25, cliente.NOMBRES);
                builder.CloseElement();
                builder.AddMarkupContent(26, "\r\n                    ");

                builder.OpenElement(27, "td");
                builder.AddAttribute(28, "style", "font-size: 12px");
                builder.AddContent(29, cliente.TELEFONO);
                builder.CloseElement();
                builder.AddMarkupContent(30, "\r\n                    ");

                builder.OpenElement(31, "td");
                builder.AddAttribute(32, "style", "font-size: 12px");
                builder.AddContent(33, String.Format(CultureInfo.InvariantCulture, "{0:N2}", cliente.TOTAL_DEUDA).Replace(",", "X").Replace(".", ",").Replace("X", "."));
                builder.CloseElement();

                builder.CloseElement();
            }
            // These close the tbody, the table and the outer table-responsive div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(34, "\r\n\r\n");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "pagination");
            if (currentPage > 1)
            {
                builder.OpenElement(37, "button");
                builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviousPage));
                builder.AddAttribute(39, "class", "pagination-button");
                builder.AddContent(40, "Anterior");
                builder.CloseElement();
            }
            // The cast to double keeps the fraction before Ceiling rounds up. With 25 matches,
            // 25/12 becomes 3 pages, so the button disappears on page 3. Integer division would
            // give 2 and hide the third page.
            if (currentPage < Math.Ceiling((double)totalItems / pageSize))
            {
                builder.OpenElement(41, "button");
                builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextPage));
                builder.AddAttribute(43, "class", "pagination-button");
                builder.AddContent(44, "Siguiente");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Blazor renders once with the empty lists before this await finishes, and then renders
        /// again once the data arrives.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await CargarListaClientes();
        }

        private async Task CargarListaClientes()
        {
            listaClientes = await lsClientes.Lista();
            UpdateFilteredClients();
        }

        private void BuscarClientes(ChangeEventArgs e)
        {
            // Going back to page one is needed because the old page number can point past the end
            // of a shorter match list.
            filtro = e.Value.ToString();
            currentPage = 1;
            UpdateFilteredClients();
        }

        private void UpdateFilteredClients()
        {
            // The filter is a case-insensitive substring search on NOMBRES, and an empty filtro
            // matches everything. On page 3 it skips 24 matches and takes up to 12.
            filteredClients = listaClientes
                .Where(c => string.IsNullOrEmpty(filtro) || c.NOMBRES.Contains(filtro, StringComparison.OrdinalIgnoreCase))
                .Skip((currentPage - 1) * pageSize)
                .Take(pageSize)
                .ToList();

            // This uses the same predicate as the slice, but without Skip and Take. If the two
            // predicates stopped matching, the page buttons and the table would disagree.
            totalItems = listaClientes.Count(c => string.IsNullOrEmpty(filtro) || c.NOMBRES.Contains(filtro, StringComparison.OrdinalIgnoreCase));
            // The total adds up the whole loaded list, so searching does not change the label.
            totalDeudaTotal = listaClientes.Sum(c => c.TOTAL_DEUDA);
        }

        private void PreviousPage()
        {
            if (currentPage > 1)
            {
                currentPage--;
                UpdateFilteredClients();
            }
        }

        private void NextPage()
        {
            if (currentPage < Math.Ceiling((double)totalItems / pageSize))
            {
                currentPage++;
                UpdateFilteredClients();
            }
        }

        /// <summary>
        /// Nothing checks the range here, so a page past the last match gives an empty table.
        /// </summary>
        private void ChangePage(int page)
        {
            currentPage = page;
            UpdateFilteredClients();
        }

        /// <summary>
        /// The method writes every loaded client and the stored total to the console. It has no
        /// await, so it finishes synchronously.
        /// </summary>
        public async Task GenerarReporteClien()
        {
            Console.WriteLine("Generando Reporte de Clientes con Deudas Pendientes...");
            foreach (var cliente in listaClientes)
            {
                Console.WriteLine($"Cliente: {cliente.NOMBRES}, Deuda: {cliente.TOTAL_DEUDA}");
            }
            Console.WriteLine($"Total deuda de clientes: {totalDeudaTotal}");
        }
    }
}
