/*
 * Shows an "Administrador"-only page of pending invoices with their days overdue, loaded once
 * through Listadias at startup. Rows are filtered by client name and shown twelve at a time. The
 * render tree has a title and styles, a search box, a six-column table and previous and next
 * buttons. Loading, searching and paging all go through UpdateFilteredClients, which rebuilds the
 * visible slice and the match count. The page renders no total, but a sum of every amount is still
 * kept for the console report.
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
    [Route("/ClientesDiasAtraso")]
    public class ClientesDiasAtraso : ComponentBase
    {
        [Inject] private IClienteService lsClientes { get; set; }
        [Inject] private SweetAlertService Swal { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// listaClientes holds every invoice row returned by the service, and filteredClients holds
        /// only the rows on the current page.
        /// </summary>
        List<ClienteDTOdias> listaClientes = new List<ClienteDTOdias>();
        List<ClienteDTOdias> filteredClients = new List<ClienteDTOdias>();
        string filtro = "";
        /// <summary>
        /// With a pageSize of 12, page 2 shows matches 13 to 24. totalItems counts all name
        /// matches, so it can decide whether a further page exists.
        /// </summary>
        int pageSize = 12;
        int currentPage = 1;
        int totalItems;
        decimal totalDeudaTotal;

        /// <summary>
        /// This style block is added as raw markup before the table, so the class names used below
        /// depend on it.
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
        /// Blazor diffs by these constant sequence numbers, which is why the rows in the loop can
        /// share them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h4 class=\"centered-title\">FACTURAS PENDIENTES CON DIAS DE ATRASO</h4>\r\n\r\n");
            builder.AddMarkupContent(1, Estilos);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "table-responsive");
            builder.AddMarkupContent(4, "<label style=\"font-size: 18px\">Buscar</label>\r\n    ");

            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "text");
            // Each keystroke runs BuscarClientes, which filters and goes back to page one. The
            // onchange binder only copies the committed text into filtro.
            builder.AddAttribute(7, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, BuscarClientes));
            builder.AddAttribute(8, "placeholder", "Buscar por nombre");
            builder.AddAttribute(9, "class", "search-input");
            builder.AddAttribute(10, "value", BindConverter.FormatValue(filtro));
            builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, (string valor) => filtro = valor, filtro));
            // This marks the value attribute as updated by the binder, so the input does not fall
            // out of step with filtro.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.AddMarkupContent(12, "\r\n    \r\n   \r\n    ");

            builder.OpenElement(13, "table");
            builder.AddAttribute(14, "class", "excel-table");
            builder.AddMarkupContent(15, "<thead><tr><th>Factura</th>\r\n                <th>Fecha</th>\r\n                <th>Nombre Cliente</th>\r\n                <th>Telefono</th>\r\n                <th>Deuda</th>\r\n                <th>Dias de Atraso</th></tr></thead>\r\n        ");
            builder.OpenElement(16, "tbody");
            // The loop walks the current page slice, one table row per invoice.
            foreach (var cliente in filteredClients)
            {
                builder.OpenElement(17, "tr");

                builder.OpenElement(18, "td");
                builder.AddAttribute(19, "style", "font-size: 12px");
                builder.AddContent(20, cliente.FACTURA);
                builder.CloseElement();
                builder.AddMarkupContent(21, "\r\n                    ");

                builder.OpenElement(22, "td");
                builder.AddAttribute(23, "style", "font-size: 12px");
                // The custom format writes the date as two-digit day, month and four-digit year,
                // joined by dashes.
                builder.AddContent(24, cliente.FECHA.ToString("dd-MM-yyyy"));
                builder.CloseElement();
                builder.AddMarkupContent(25, "\r\n                    ");

                builder.OpenElement(26, "td");
                builder.AddAttribute(27, "style", "font-size: 12px");
                builder.AddContent(28, cliente.NOMBRES);
                builder.CloseElement();
                builder.AddMarkupContent(29, "\r\n                    ");

                builder.OpenElement(30, "td");
                builder.AddAttribute(31, "style", "font-size: 12px");
                builder.AddContent(32, cliente.TELEFONO);
                builder.CloseElement();
                builder.AddMarkupContent(33, "\r\n                    ");

                builder.OpenElement(34, "td");
                builder.AddAttribute(35, "style", "font-size: 12px");
                // The invariant N2 output has its separators swapped through the "X"
                // placeholder, whatever the browser's culture: 1234.5 becomes "1.234,50". Replacing
                // directly without the placeholder would merge both separators into one symbol.
                builder.AddContent(36, String.Format(CultureInfo.InvariantCulture, "{0:N2}", cliente.MONTO).Replace(",", "X").Replace(".", ",").Replace("X", "."));
                builder.CloseElement();
                builder.AddMarkupContent(37, "\r\n                    ");

                builder.OpenElement(38, "td");
                builder.AddAttribute(39, "style", "font-size: 12px");
                // The days-overdue value is written as it comes from the service, with no
                // formatting.
                builder.AddContent(40, cliente.DIASATRASO);
                builder.CloseElement();

                builder.CloseElement();
            }
            // These close the tbody, the table and the outer div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(41, "\r\n\r\n");
            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "pagination");
            if (currentPage > 1)
            {
                builder.OpenElement(44, "button");
                builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PreviousPage));
                builder.AddAttribute(46, "class", "pagination-button");
                builder.AddContent(47, "Anterior");
                builder.CloseElement();
            }
            // The button shows while the current page is below the rounded-up page count. For
            // example, 13 matches make 13/12 round up to 2 pages, so it hides on page 2. The
            // double cast keeps the remainder that integer division would drop.
            if (currentPage < Math.Ceiling((double)totalItems / pageSize))
            {
                builder.OpenElement(48, "button");
                builder.AddAttribute(49, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextPage));
                builder.AddAttribute(50, "class", "pagination-button");
                builder.AddContent(51, "Siguiente");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// The first render happens with empty lists, and a second render follows once this awaited
        /// load finishes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await CargarListaClientes();
        }

        private async Task CargarListaClientes()
        {
            listaClientes = await lsClientes.Listadias();
            UpdateFilteredClients();
        }

        private void BuscarClientes(ChangeEventArgs e)
        {
            // Going back to page one keeps the page inside the new, possibly shorter match list.
            filtro = e.Value.ToString();
            currentPage = 1;
            UpdateFilteredClients();
        }

        private void UpdateFilteredClients()
        {
            // Matching is a case-insensitive substring test on NOMBRES, and an empty filtro lets
            // every row through. Page 3 skips 24 matches and takes up to 12.
            filteredClients = listaClientes
                .Where(c => string.IsNullOrEmpty(filtro) || c.NOMBRES.Contains(filtro, StringComparison.OrdinalIgnoreCase))
                .Skip((currentPage - 1) * pageSize)
                .Take(pageSize)
                .ToList();

            // This must use the same predicate as the slice above. Otherwise the paging buttons
            // would count different rows from the ones the table shows.
            totalItems = listaClientes.Count(c => string.IsNullOrEmpty(filtro) || c.NOMBRES.Contains(filtro, StringComparison.OrdinalIgnoreCase));
            // The sum covers every loaded invoice, whether it matches the search or not.
            totalDeudaTotal = listaClientes.Sum(c => c.MONTO);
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
        /// The page is set without any bounds check, so a number past the last page leaves the
        /// table empty.
        /// </summary>
        private void ChangePage(int page)
        {
            currentPage = page;
            UpdateFilteredClients();
        }

        /// <summary>
        /// The method prints each loaded invoice's client and amount, then the stored sum. It has
        /// no await, so it runs synchronously.
        /// </summary>
        public async Task GenerarReporteClien()
        {
            Console.WriteLine("Generando Reporte de Clientes con Deudas Pendientes...");
            foreach (var cliente in listaClientes)
            {
                Console.WriteLine($"Cliente: {cliente.NOMBRES}, Deuda: {cliente.MONTO}");
            }
            Console.WriteLine($"Total deuda de clientes: {totalDeudaTotal}");
        }
    }
}
