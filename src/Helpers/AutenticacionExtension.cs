/*
 * Bridges the session-stored user to Blazor's authorization. Signing in writes the user under one
 * key and notifies listeners right away, and every later state request reads that key back and
 * rebuilds the principal. In this class only ActualizarEstadoAutenticacion writes the key.
 */
using BlazorCrud.Shared;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace BlazorCrud.Client.Helpers
{
    /// <summary>
    /// Keeps the signed-in user in session storage and gives its claims: Name, Email and Role.
    /// With no stored user the state is anonymous.
    /// </summary>
    public class AutenticacionExtension : AuthenticationStateProvider
    {
        private const string ClaveSesion = "sesionUsuario";
        private readonly ISessionStorageService _sessionStorage;
        /// <summary>
        /// A ClaimsIdentity with no authentication type reports IsAuthenticated as false, so this
        /// one instance stands for every signed-out request.
        /// </summary>
        private readonly ClaimsPrincipal _sinInformacion = new ClaimsPrincipal(new ClaimsIdentity());

        public AutenticacionExtension(ISessionStorageService sessionStorage)
        {
            _sessionStorage = sessionStorage;
        }

        public async Task ActualizarEstadoAutenticacion(UsuarioDTO usuarioSesion)
        {
            await _sessionStorage.GuardarStorage(ClaveSesion, usuarioSesion);
            NotifyAuthenticationStateChanged(Task.FromResult(new AuthenticationState(CrearPrincipal(usuarioSesion))));
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            var usuario = await _sessionStorage.ObtenerStorage<UsuarioDTO>(ClaveSesion);
            return new AuthenticationState(CrearPrincipal(usuario));
        }

        private ClaimsPrincipal CrearPrincipal(UsuarioDTO usuario)
        {
            if (usuario == null)
                return _sinInformacion;

            // The "Sesion" authentication type is what makes IsAuthenticated true; a null name,
            // email or role makes the Claim constructor throw.
            return new ClaimsPrincipal(new ClaimsIdentity(new List<Claim>
            {
                new Claim(ClaimTypes.Name, usuario.Nombre),
                new Claim(ClaimTypes.Email, usuario.Correo),
                new Claim(ClaimTypes.Role, usuario.Rol)
            }, "Sesion"));
        }
    }
}
