/*
 * Renders a routed, administrator-only modal that wraps the `MostrarDinero` component in a header,
 * body and footer dialog, and sends the user to `/Index` when Cerrar is clicked. Initialization
 * awaits the money list from `IDineroService` and only then sets `showModal`. The first render,
 * which happens while that await is pending, produces no markup. `hideModal` and `ShowModal` flip
 * the same flag that `BuildRenderTree` checks before emitting anything.
 */
using BlazorCrud.Client.Pages;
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
    [Route("/MostrarDineroModal")]

    [Authorize(Roles = "Administrador")]

    public class MostrarDineroModal : ComponentBase
    {
        [Inject] private IDineroService lsDinero { get; set; }
        [Inject] private NavigationManager navegacion { get; set; }

        [Inject] private IDepartamentoService departamentoService { get; set; }
        [Inject] private IJSRuntime Js { get; set; }
        [Inject] private IEmpleadoService empleadoService { get; set; }
        [Inject] private SweetAlertService? Swal { get; set; }

        [Inject] private IJSRuntime JSRuntime { get; set; }

        /// <summary>
        /// Gates all output: while false the render tree is empty, so the dialog, its body and the
        /// Cerrar button do not exist in the DOM.
        /// </summary>
        public bool showModal;


        List<DineroDTO> listaDinero = new List<DineroDTO>();

        /// <summary>
        /// Hand-written render tree whose sequence numbers are fixed literals per position, so
        /// Blazor's diffing can match elements between renders; reusing or reordering a number
        /// would confuse that matching.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!showModal)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "modal-background");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "modal-dialog");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "modal-content");

            builder.AddMarkupContent(6, "<div class=\"modal-header\" style=\"background-image: linear-gradient(to right, green, whitesmoke, green);\"><h4 class=\"modal-title\">Dinero Disponible</h4></div>\r\n                ");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "modal-body");
            builder.AddAttribute(9, "style", "display: flex; color:black; background-color:whitesmoke; justify-content: center; align-items: center;");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "style", "background-color: white");
            builder.AddAttribute(12, "class", "tarjeta");
            // The money display is delegated entirely to `MostrarDinero`, opened with no
            // parameters.
            builder.OpenComponent<MostrarDinero>(13);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(14, "\r\n                ");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "modal-footer");
            builder.AddAttribute(17, "style", "background-color:white");
            builder.OpenElement(18, "button");
            builder.AddAttribute(19, "type", "button");
            builder.AddAttribute(20, "style", "background-color: green; color: white; border: none; padding: 10px 20px; border-radius: 5px;");
            builder.AddAttribute(21, "data-bs-dismiss", "modal");
            // The callback is created with this component as receiver, so Blazor re-renders it
            // after the handler runs, although here the handler navigates away.
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RedirigirAIndex));
            builder.AddContent(23, "Cerrar");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Changing the flag from outside an event handler does not re-render by itself; the caller
        /// has to trigger `StateHasChanged` for the dialog to disappear.
        /// </summary>
        public void hideModal()
        {
            showModal = false;
        }

        public void ShowModal()
        {
            showModal = true;
        }

     

        protected override async Task OnInitializedAsync()
        {
            await CargarListaDinero();

            // Set after the await so the modal appears only once `CargarListaDinero` has finished,
            // or never if that call throws.
            showModal = true;
        }
        private void RedirigirAIndex()
        {
           
                navegacion.NavigateTo("/Index");
           
        }
        private async Task CargarListaDinero()
        {
            listaDinero = await lsDinero.Lista();

        }


     

    }
}
