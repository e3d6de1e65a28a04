/*
 * Posts the chosen start and end dates to the sales-range endpoint, keeps the returned sales list,
 * and builds formatted totals for cancelled and pending sales. GenerarReporte is the only entry
 * point: it fills ventas and the three total strings together. A non-success status is only
 * logged, so earlier values stay in place. Exceptions are logged and also shown to the user in an
 * alert.
 */
using BlazorCrud.Shared;
using CurrieTechnologies.Razor.SweetAlert2;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace BlazorCrud.Client.Componentes
{
    public partial class VentasPorRangoFecha
    {
        [Inject] private HttpClient HttpClient { get; set; }
        [Inject] private SweetAlertService Swal { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Both dates start at today, so a report run without changing them asks for a single-day
        /// range.
        /// </summary>
        private DateTime FechaInicio = DateTime.Today;
        private DateTime FechaFin = DateTime.Today;

        /// <summary>
        /// The totals are kept as preformatted strings and stay null until a request first
        /// succeeds.
        /// </summary>
        private string SumaCancelado;
        private string SumaPendiente;
        private string TotalGeneral;
        private List<VentaRangoDTO> ventas;

        private async Task GenerarReporte()
        {
            try
            {
                // Crear el objeto de fechas
                var fechas = new { FechaInicio, FechaFin };

                // Hacer una petición POST
                var response = await HttpClient.PostAsJsonAsync("/api/VentaRango/ListarVentas", fechas);

                // On a non-success status the list and totals keep their earlier values, and only
                // a console line records the failure, with no alert.
                if (response.IsSuccessStatusCode)
                {
                    // Leer la respuesta
                    var resultado = await response.Content.ReadFromJsonAsync<List<VentaRangoDTO>>();



                    // The list is replaced even when empty or null, so the table switches to the
                    // no-data message and the totals drop to zero.
                    this.ventas = resultado;

                    // A null or empty result goes to the else branch, which resets all three
                    // totals to "0.00".
                    if (ventas != null && ventas.Count > 0)
                    {
                        // Calcular las sumas
                        decimal sumaCancelado = ventas
                            .Where(v => v.ESTADO == "CANCELADO")
                            .Sum(v => Convert.ToDecimal(v.MONTO));

                        decimal sumaPendiente = ventas
                            .Where(v => v.ESTADO == "PENDIENTE")
                            .Sum(v => Convert.ToDecimal(v.MONTO));

                        // The general total adds only these two states, not every row: 100
                        // cancelled plus 50 pending gives 150, even if rows in other states exist.
                        decimal totalGeneral = sumaCancelado + sumaPendiente;

                        // Convertir las sumas a las variables observables en Blazor con formato
                        var cultureInfoUS = new CultureInfo("en-US");
                        // The fixed en-US culture gives comma grouping and a dot decimal whatever
                        // the browser locale, so 1234.5 becomes "1,234.50".
                        SumaCancelado = sumaCancelado.ToString("N2", cultureInfoUS);
                        SumaPendiente = sumaPendiente.ToString("N2", cultureInfoUS);
                        TotalGeneral = totalGeneral.ToString("N2", cultureInfoUS);

                        Console.WriteLine("Reporte generado exitosamente.");
                    }
                    else
                    {
                        SumaCancelado = SumaPendiente = TotalGeneral = "0.00";
                        Console.WriteLine("No se encontraron datos para el rango de fechas especificado.");
                    }
                }
                else
                {
                    Console.WriteLine($"Error generando el reporte. Código de estado: {response.StatusCode}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error generando el reporte: {ex.Message}");
                // Failures in the request, in deserialization or in Convert.ToDecimal on a MONTO
                // value end here, and ventas keeps any new list assigned before the throw.
                await Swal.FireAsync("Error", "Ocurrió un error al generar el reporte", SweetAlertIcon.Error);
            }
        }

    }
}
