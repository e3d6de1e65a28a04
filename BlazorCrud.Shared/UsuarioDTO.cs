/*
 * A user with id, name, email, key and role; name, email and role become sign-in claims.
 */
namespace BlazorCrud.Shared
{
    public class UsuarioDTO
    {
        public int IdUsuario { get; set; }
        public string Nombre { get; set; }
        public string Correo { get; set; }
        public string Clave { get; set; }
        public string Rol { get; set; }
    }
}
