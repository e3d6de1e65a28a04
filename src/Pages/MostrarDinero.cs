/*
 * Hand-built component that fetches the totals once from IDineroService on initialization and
 * renders each as a paragraph with the register code and the amount in bold.
 */
using BlazorCrud.Client.Services;
using BlazorCrud.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BlazorCrud.Client.Pages
{
    /// <summary>
    /// Loads the money of each open cash register itself and shows one line per register.
    /// </summary>
    public class MostrarDinero : ComponentBase
    {
        [Inject] private IDineroService dineroService { get; set; }

        /// <summary>
        /// Starts empty so the render before the service answers shows nothing instead of failing
        /// on null.
        /// </summary>
        List<DineroDTO> listaDinero = new List<DineroDTO>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            foreach (var dinero in listaDinero)
            {
                builder.OpenElement(0, "p");
                builder.AddContent(1, $"Caja {dinero.CODIGO_CAJA}: ");
                builder.OpenElement(2, "strong");
                // Invariant grouping and two decimals: 1234.5 shows as 1,234.50 in any browser
                // culture.
                builder.AddContent(3, dinero.MONTO.ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture));
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            listaDinero = await dineroService.Lista();
        }
    }
}
