/*
 * Builds the navigation sidebar by hand with a RenderTreeBuilder: it loads stylesheets and an icon
 * script, renders a top bar whose toggler button opens and closes the menu, and lists links. The
 * menu's open or closed state lives in one boolean that both click handlers flip, and the
 * re-render after each click applies the matching CSS class. The Personas, FormAnular, Pagos and
 * Reportes links appear only for users in the Administrador role. A logout button for any
 * signed-in user updates the authentication state and then reloads the app.
 */
using BlazorCrud.Client.Helpers;
using CurrieTechnologies.Razor.SweetAlert2;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;

namespace BlazorCrud.Client.Shared
{
    public class NavMenu : LayoutComponentBase
    {
        [Inject] private NavigationManager navManager { get; set; } = null!;
        [Inject] private AuthenticationStateProvider autenticacionProvider { get; set; } = null!;

        [Inject] private IJSRuntime Js { get; set; } = null!;

        [Inject] private SweetAlertService Swal { get; set; } = null!;

        [Inject] private NavigationManager navigationManager { get; set; } = null!;

        [Inject] private AuthenticationStateProvider authenticationProvider { get; set; } = null!;

        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

        /// <summary>
        /// Starts true, so the menu first renders collapsed.
        /// </summary>
        private bool collapseNavMenu = true;


        /// <summary>
        /// Yields "collapse" when collapsed and null when open. Concatenating null with "
        /// nav-scrollable" gives " nav-scrollable", so opening the menu just drops the collapse
        /// class.
        /// </summary>
        private string? NavMenuCssClass => collapseNavMenu ? "collapse" : null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0,
                "<link rel=\"stylesheet\" href=\"https://global.unm.edu/assets/css/site-styles.css\">\r\n" +
                "<link rel=\"stylesheet\" href=\"https://global.unm.edu/assets/css/jquery-ui.css\">\r\n" +
                "<link rel=\"stylesheet\" href=\"https://global.unm.edu/assets/css/mega-menu.css\">\r\n");
            builder.OpenElement(1, "script");
            builder.AddAttribute(2, "src", "https://code.iconify.design/iconify-icon/1.0.7/iconify-icon.min.js");
            builder.CloseElement();
            builder.AddMarkupContent(3,
                "\r\n<link href=\"https://fonts.googleapis.com/icon?family=Material+Icons\" rel=\"stylesheet\">\r\n\r\n" +
                "<link rel=\"stylesheet\" href=\"https://cdn.jsdelivr.net/npm/bootstrap-icons@1.11.1/font/bootstrap-icons.css\">\r\n\r\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "top-row ps-3 navbar navbar-dark");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "container-fluid");
            builder.AddMarkupContent(8, "<a class=\"navbar-brand\" href=\"Index\">Venta Plus +</a>\r\n        ");
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "title", "Navigation menu");
            builder.AddAttribute(11, "class", "navbar-toggler");
            // The EventCallback targets this component, so Blazor re-renders it after
            // ToggleNavMenu runs and the new CSS class takes effect.
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleNavMenu));
            builder.AddMarkupContent(13, "<span class=\"navbar-toggler-icon\"></span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(14, "\r\n\r\n");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", NavMenuCssClass + " nav-scrollable");
            // Every click inside the link panel toggles the state again, so picking a link while
            // the menu is open collapses it.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleNavMenu));
            builder.OpenElement(18, "nav");
            builder.AddAttribute(19, "class", "flex-column");

            // Only Home passes NavLinkMatch.All, so it is marked active only when the whole URL
            // matches. The other links keep NavLink's default prefix matching.
            AddNavLink(builder, 20, "Index", "<span class=\"oi oi-home\" aria-hidden=\"true\"></span> Home", NavLinkMatch.All);
            AddNavLink(builder, 21, "counter", "<span class=\"oi oi-plus\" aria-hidden=\"true\"></span> Counter");
            AddNavLink(builder, 22, "fetchdata", "<span class=\"oi oi-list-rich\" aria-hidden=\"true\"></span> Fetch data");
            AddAdminNavLink(builder, 23, "Personas", "<span class=\"oi oi-people\" aria-hidden=\"true\"></span> Personas");
            AddAdminNavLink(builder, 24, "FormAnular", "<iconify-icon style=\" font-size:28px; padding:10px\" icon=\"carbon:rule-cancelled\"></iconify-icon>  Anular Fac Rec");
            AddAdminNavLink(builder, 25, "Pagos", "<span class=\"oi oi-dollar\" aria-hidden=\"true\"></span> Pagos");
            AddAdminNavLink(builder, 26, "Reportes", "<span class=\"oi oi-folder\" aria-hidden=\"true\"></span> Reportes");

            builder.OpenComponent<AuthorizeView>(27);
            // This fragment has no Roles, so any authenticated user sees the logout button.
            // Unauthenticated users see nothing here because no NotAuthorized fragment is given.
            builder.AddAttribute(28, "Authorized", (RenderFragment<AuthenticationState>)(context => logout =>
            {
                logout.OpenElement(29, "div");
                logout.AddAttribute(30, "class", "nav-item px-3");
                logout.OpenElement(31, "button");
                logout.AddAttribute(32, "class", "nav-link btn btn-link");
                logout.AddAttribute(33, "style", "color:red");
                logout.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CerrarSesion));
                logout.AddMarkupContent(35, "<span class=\"oi oi-account-logout\" aria-hidden=\"true\"></span> Cerrar sesión\r\n                    ");
                logout.CloseElement();
                logout.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The region gives this helper its own sequence-number scope. Its fixed numbers 0–7 can
        /// then be reused on every call without clashing with the caller's sequences, which keeps
        /// render-tree diffing stable.
        /// </summary>
        private static void AddNavLink(RenderTreeBuilder builder, int sequence, string href, string content, NavLinkMatch? match = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "nav-item px-3");
            builder.OpenComponent<NavLink>(2);
            builder.AddAttribute(3, "class", "nav-link");
            builder.AddAttribute(4, "href", href);
            // The Match attribute is added only when a value is passed. Otherwise NavLink falls
            // back to its default matching.
            if (match.HasValue)
            {
                builder.AddAttribute(5, "Match", match.Value);
            }
            // The content string is inserted as raw markup, so the icon tags it holds render as
            // real elements.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(child => child.AddMarkupContent(7, content)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps AddNavLink in an AuthorizeView limited to the Administrador role. Users outside
        /// that role get no element at all, because only the Authorized fragment is supplied.
        /// </summary>
        private static void AddAdminNavLink(RenderTreeBuilder builder, int sequence, string href, string content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Roles", "Administrador");
            // The fragment ignores the authentication state it receives and builds the link into
            // the inner builder. AddNavLink opens a fresh region there, so reusing its numbering
            // is fine.
            builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => inner => AddNavLink(inner, 3, href, content)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void ToggleNavMenu()
        {
            collapseNavMenu = !collapseNavMenu;
        }
        private async Task CerrarSesion()
        {
           // The injected provider must be an AutenticacionExtension, or this cast throws
           // InvalidCastException and the user stays signed in.
           await ((AutenticacionExtension)autenticacionProvider).ActualizarEstadoAutenticacion(null);
            // forceLoad makes the browser reload the app from the server, which discards in-memory
            // component state after the authentication update.
            navManager.NavigateTo("/", forceLoad: true);
        }
    }
}
