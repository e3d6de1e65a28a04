// Stand-in for the one component of the package Blazorise (a paid licence) that the client uses:
// a label element with the given style, class and content.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazorise
{
    public class Label : ComponentBase
    {
        [Parameter] public string Style { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "style", Style);
            builder.AddAttribute(2, "class", Class);
            builder.AddContent(3, ChildContent);
            builder.CloseElement();
        }
    }
}
