/*
 * Tests logging in, logging out and role-based menus through the Login page, the NavMenu component
 * and the authentication state provider. Ingresar fills the first two inputs of the login form
 * with the email and password and submits the form. The tests check the resulting claims, the
 * stored session data, the error dialog and the navigation target. The menu test changes the
 * user's role while the menu is rendered and then logs out through the menu's button.
 */
using BlazorCrud.Client.Helpers;
using BlazorCrud.Client.Pages;
using BlazorCrud.Client.Shared;
using BlazorCrud.Shared;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using Xunit;

namespace BlazorCrud.Tests
{
    public class SesionTests : ConServidor
    {
        private IRenderedComponent<Login> Ingresar(string correo, string clave)
        {
            var login = Render<Login>();
            login.FindAll("input")[0].Change(correo);
            login.FindAll("input")[1].Change(clave);
            login.Find("form").Submit();
            return login;
        }

        private Task<AuthenticationState> Estado() =>
            Servicio<AuthenticationStateProvider>().GetAuthenticationStateAsync();

        [Fact]
        public async Task ClaveCorrectaGuardaAlUsuarioConSuRolYVaAIndex()
        {
            var login = Ingresar("admin@ventaplus.com", "admin123");

            // A successful login navigates to /index. The claims then carry the user's name, email
            // and role.
            login.WaitForAssertion(() => Assert.EndsWith("/index", Servicio<NavigationManager>().Uri), Espera);
            var usuario = (await Estado()).User;
            Assert.Equal("Administrador", usuario.Identity.Name);
            Assert.Equal("admin@ventaplus.com", usuario.FindFirst(ClaimTypes.Email).Value);
            Assert.True(usuario.IsInRole("Administrador"));
        }

        [Fact]
        public async Task ClaveIncorrectaMuestraElMensajeYNoGuardaNada()
        {
            var login = Ingresar("admin@ventaplus.com", "otra");

            login.WaitForAssertion(() => Assert.Contains("Correo o clave incorrectos",
                System.Text.Json.JsonSerializer.Serialize(JSInterop.VerifyInvoke("Swal.fire").Arguments)), Espera);
            // A failed login leaves the session store empty and the user unauthenticated.
            Assert.Empty(Sesion.Datos);
            Assert.False((await Estado()).User.Identity.IsAuthenticated);
        }

        [Fact]
        public async Task ElMenuMuestraLasEntradasDeAdministradorSoloAlAdministradorYCerrarSesionLaBorra()
        {
            var autenticacion = (AutenticacionExtension)Servicio<AuthenticationStateProvider>();
            await autenticacion.ActualizarEstadoAutenticacion(new UsuarioDTO { Nombre = "Vendedor", Correo = "v@x.com", Rol = "Vendedor" });
            // NavMenu is wrapped in CascadingAuthenticationState so that it receives the
            // authentication state.
            var menu = Render<CascadingAuthenticationState>(p => p.AddChildContent<NavMenu>());
            menu.WaitForAssertion(() => Assert.Contains("Cerrar sesión", menu.Markup));
            // A user with the Vendedor role gets the logout entry but not the Pagos entry, which
            // is reserved for administrators.
            Assert.DoesNotContain("Pagos", menu.Markup);

            // The state change happens after rendering, so it runs through InvokeAsync on the
            // renderer's dispatcher, as bUnit requires for updates that re-render a component.
            await menu.InvokeAsync(() => autenticacion.ActualizarEstadoAutenticacion(new UsuarioDTO { Nombre = "Administrador", Correo = "a@x.com", Rol = "Administrador" }));
            menu.WaitForAssertion(() => Assert.Contains("Pagos", menu.Markup));

            menu.Find("button.btn-link").Click();

            menu.WaitForAssertion(() => Assert.DoesNotContain("Cerrar sesión", menu.Markup));
            Assert.False((await Estado()).User.Identity.IsAuthenticated);
            // Logging out clears the authenticated user and navigates to the site root.
            Assert.Equal("http://localhost/", Servicio<NavigationManager>().Uri);
        }
    }
}
