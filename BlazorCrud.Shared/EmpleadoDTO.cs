/*
 * Employee record checked by data annotations in forms, with the photo as Base64 text and the
 * department as a nested object.
 */
using System.ComponentModel.DataAnnotations;

namespace BlazorCrud.Shared
{
    public class EmpleadoDTO
    {
        public int IdEmpleado { get; set; }

        [Required(ErrorMessage = "El nombre completo es requerido")]
        public string NombreCompleto { get; set; }

        /// <summary>
        /// Starting the range at 1 rejects the default 0 that is left when no department is
        /// selected.
        /// </summary>
        [Range(1, int.MaxValue, ErrorMessage = "Seleccione un departamento")]
        public int IdDepartamento { get; set; }

        [Range(1, int.MaxValue, ErrorMessage = "El sueldo debe ser mayor que cero")]
        public int Sueldo { get; set; }

        public DateTime FechaContrato { get; set; }
        public string ImagenBase64 { get; set; }
        public DepartamentoDTO Departamento { get; set; }
    }
}
