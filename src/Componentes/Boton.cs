/*
 * Renders one green Bootstrap button, and each click writes a fixed line to the console without
 * changing anything on the page.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace BlazorCrud.Client.Componentes
{
    public class Boton : ComponentBase
    {
        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "btn btn-success mt-4");
            // Creating the callback with this as its receiver makes Blazor re-render this
            // component after each click.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EscribirClicEnConsola));
            builder.AddContent(3, "Haz clic Aqui");
            builder.CloseElement();
        }

        private void EscribirClicEnConsola()
        {
            Console.WriteLine("Se hizo clic en el botón del componente");
        }
    }
}
