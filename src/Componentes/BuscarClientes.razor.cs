/*
 * Loads every client once when the component starts, filters them by name without regard to case,
 * and shows them twelve per page. When a client is picked, it goes to the parent through
 * OnClienteSeleccionado, and then the parent is asked to hide its modal. listaClientes keeps the
 * full list, while filteredClients keeps only the visible page. UpdateFilteredClients rebuilds the
 * page, the match count and the debt total after every filter or page change.
 */
using BlazorCrud.Shared;
using System.Collections.Generic;
using System.Threading.Tasks;
using Blazored.SessionStorage;
using BlazorCrud.Client;
using BlazorCrud.Client.Componentes;
using BlazorCrud.Client.Services;
using CurrieTechnologies.Razor.SweetAlert2;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components;
using System;
using System.Linq;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Authorization;


namespace BlazorCrud.Client.Componentes
{    [Route("/BuscarClientes")]
    [Authorize(Roles = "Administrador")]
    public partial class BuscarClientes
    {
        private List<ClienteDTO> listaClientes = new List<ClienteDTO>();
        /// <summary>
        /// Holds only the current page, so a lookup by id here can find only clients shown on
        /// screen.
        /// </summary>
        private List<ClienteDTO> filteredClients = new List<ClienteDTO>();
        private string filtro = "";

        private int pageSize = 12;
        private int currentPage = 1;
        private int totalItems;

        /// <summary>
        /// Summed over the whole loaded list, so it does not change with the filter.
        /// </summary>
        private decimal totalDeudaTotal;

        [Inject] private IClienteService lsClientes { get; set; }
        [Inject] private SweetAlertService Swal { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }

        [Parameter] public Action<ClienteDTO> OnClienteSeleccionado { get; set; }
        [Parameter] public EventCallback HideModal { get; set; } // Propiedad para ocultar el modal

        protected override async Task OnInitializedAsync()
        {
            await CargarListaClientes();
        }

        private void SeleccionarClientePorId(int clienteId)
        {
            var clienteSeleccionado = filteredClients.FirstOrDefault(c => c.CODIGO_CLIE == clienteId);

            if (clienteSeleccionado != null)
            {
                // The callback runs before the modal is hidden, so the parent gets the client
                // first.
                OnClienteSeleccionado?.Invoke(clienteSeleccionado);
                CerrarModal();
            }
        }


        private async Task CargarListaClientes()
        {
            listaClientes = await lsClientes.Lista();
            UpdateFilteredClients();
        }

        private void Buscar(ChangeEventArgs e)
        {
            filtro = e.Value.ToString();
            // Goes back to page 1 because the new filter may leave fewer pages than the current
            // page number.
            currentPage = 1;
            UpdateFilteredClients();
        }

        private void UpdateFilteredClients()
        {
            // For example, page 3 skips (3-1)*12 = 24 matches and takes items 25 to 36.
            filteredClients = listaClientes
                .Where(c => string.IsNullOrEmpty(filtro) || c.NOMBRES.Contains(filtro, StringComparison.OrdinalIgnoreCase))
                .Skip((currentPage - 1) * pageSize)
                .Take(pageSize)
                .ToList();

            // Counts all matches, not just the page, so NextPage knows where the last page is.
            totalItems = listaClientes.Count(c => string.IsNullOrEmpty(filtro) || c.NOMBRES.Contains(filtro, StringComparison.OrdinalIgnoreCase));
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
            // With 25 matches, Math.Ceiling(25/12.0) = 3, so moving forward works only from pages
            // 1 and 2.
            if (currentPage < Math.Ceiling((double)totalItems / pageSize))
            {
                currentPage++;
                UpdateFilteredClients();
            }
        }

        private void ChangePage(int page)
        {
            currentPage = page;
            UpdateFilteredClients();
        }
        private void CerrarModal()
        {
            // Invocar el método del padre para ocultar el modal
            HideModal.InvokeAsync();
        }

        public async Task GenerarReporteClien()
        {
            // Writes each loaded client and the overall debt total to the console, whatever the
            // filter is.
            Console.WriteLine("Generating report of clients with pending debts...");

            foreach (var cliente in listaClientes)
            {
                Console.WriteLine($"Cliente: {cliente.NOMBRES}, Deuda: {cliente.TOTAL_DEUDA}");
            }

            Console.WriteLine($"Total debt of clients: {totalDeudaTotal}");
        }
    }
}
