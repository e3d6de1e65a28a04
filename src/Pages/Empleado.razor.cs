/*
 * Renders an administrator-only form for creating or editing an employee, built directly with
 * RenderTreeBuilder calls. OnInitializedAsync picks the mode from the route id: it loads the
 * existing employee or starts a blank one dated today, then loads the departments for the
 * dropdown. Every input writes straight into the shared empleado object, and the EditForm
 * validates that same object with data annotations. A picked image is resized in the browser and
 * stored on the employee as base64. A valid submit creates or updates the employee and returns to
 * the list when the service reports a nonzero id.
 */
namespace BlazorCrud.Client.Pages
{
    using System.Linq.Expressions;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using BlazorCrud.Shared;
    using BlazorCrud.Client.Services;
    using Microsoft.JSInterop;
    using Microsoft.AspNetCore.Authorization;

    /// <summary>
    /// The int constraint keeps a non-numeric segment from matching. Without a segment,
    /// idEmpleadoEditar stays 0, which OnInitializedAsync and OnValidSubmit both treat as create
    /// mode.
    /// </summary>
    [Authorize(Roles = "Administrador")]
    [Route("/empleado")]
    [Route("/empleado/{idEmpleadoEditar:int}")]
    public class Empleado : ComponentBase
    {
        [Inject]
        private HttpClient Http { get; set; }
        [Inject]
        private NavigationManager navegacion { get; set; }
        [Inject]
        private IDepartamentoService departamentoService { get; set; }
        [Inject]
        private IEmpleadoService empleadoService { get; set; }
        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Parameter]
        public int idEmpleadoEditar { get; set; }


        /// <summary>
        /// Both start empty and are set in OnInitializedAsync, so the first render, which happens
        /// while its awaits are pending, can show a blank title and button.
        /// </summary>
        private string titulo = string.Empty;
        private string btnTexto = string.Empty;

        /// <summary>
        /// The one model that inputs, validation and the services share. In edit mode it is
        /// replaced by the loaded object, so the EditForm receives a new Model.
        /// </summary>
        EmpleadoDTO empleado = new EmpleadoDTO();
        List<DepartamentoDTO> listaDepartamento = new List<DepartamentoDTO>();

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer's diff can match frames between
        /// renders. They must stay constant for each call site and must not be computed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "h3");
            builder.AddContent(1, titulo);
            builder.CloseElement();

            builder.OpenComponent<EditForm>(2);
            builder.AddAttribute(3, "Model", empleado);
            builder.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnValidSubmit));
            // The fragment ignores the EditContext it receives and delegates to
            // ConstruirFormulario, whose numbering restarts at 0 because it builds a separate
            // fragment.
            builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => formulario => ConstruirFormulario(formulario)));
            builder.CloseComponent();
        }

        private void ConstruirFormulario(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "<link rel=\"stylesheet\" href=\"https://cdnjs.cloudflare.com/ajax/libs/font-awesome/5.15.3/css/all.min.css\">");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "mb-3");
            builder.AddMarkupContent(4, "<label class=\"form-label\">Nombre Completo</label>");
            builder.OpenComponent<InputText>(5);
            builder.AddAttribute(6, "class", "form-control");
            // Value, ValueChanged and ValueExpression together give the two-way binding that
            // @bind-Value produces. ValueExpression lets the form identify the field for
            // validation state and messages.
            builder.AddAttribute(7, "Value", empleado.NombreCompleto);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, valor => empleado.NombreCompleto = valor));
            builder.AddAttribute(9, "ValueExpression", (Expression<Func<string>>)(() => empleado.NombreCompleto));
            builder.CloseComponent();
            AgregarValidacion(builder, 10, () => empleado.NombreCompleto);
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "mb-3");
            builder.AddMarkupContent(13, "<label class=\"form-label\">Departamento</label>");
            // The selected option's value string is parsed back to int. The placeholder uses value
            // 0, so "no department" is stored as 0.
            builder.OpenComponent<InputSelect<int>>(14);
            builder.AddAttribute(15, "class", "form-select");
            builder.AddAttribute(16, "Value", empleado.IdDepartamento);
            builder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<int>(this, valor => empleado.IdDepartamento = valor));
            builder.AddAttribute(18, "ValueExpression", (Expression<Func<int>>)(() => empleado.IdDepartamento));
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(opciones =>
            {
                opciones.AddMarkupContent(0, "<option value=\"0\">-- Seleccionar --</option>");
                // Each option reuses sequence numbers 1 to 3. Without keys, options are matched by
                // position when the list changes.
                foreach (var departamento in listaDepartamento)
                {
                    opciones.OpenElement(1, "option");
                    opciones.AddAttribute(2, "value", departamento.IdDepartamento);
                    opciones.AddContent(3, departamento.Nombre);
                    opciones.CloseElement();
                }
            }));
            builder.CloseComponent();
            // Each field's message is wrapped in its own region by AgregarValidacion, so its inner
            // numbering from 0 does not collide with this method's numbers.
            AgregarValidacion(builder, 20, () => empleado.IdDepartamento);
            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "mb-3");
            builder.AddMarkupContent(23, "<label class=\"form-label\">Sueldo</label>");
            builder.OpenComponent<InputNumber<int>>(24);
            builder.AddAttribute(25, "class", "form-control");
            builder.AddAttribute(26, "Value", empleado.Sueldo);
            builder.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<int>(this, valor => empleado.Sueldo = valor));
            builder.AddAttribute(28, "ValueExpression", (Expression<Func<int>>)(() => empleado.Sueldo));
            builder.CloseComponent();
            AgregarValidacion(builder, 29, () => empleado.Sueldo);
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "input-group mb-3");
            builder.AddMarkupContent(32, "<label class=\"fas fa-camera\" style=\"font-size:30px\"></label>");
            // Only an OnChange handler is wired and there is no Value binding, so the image takes
            // no part in form validation.
            builder.OpenComponent<InputFile>(33);
            builder.AddAttribute(34, "type", "file");
            builder.AddAttribute(35, "class", "form-control");
            builder.AddAttribute(36, "accept", "image/png, image/gif, image/jpeg");
            builder.AddAttribute(37, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnFileChange));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "mb-3");
            builder.AddMarkupContent(40, "<label class=\"form-label\">Fecha Contrato</label>");
            builder.OpenComponent<InputDate<DateTime>>(41);
            builder.AddAttribute(42, "class", "form-control");
            builder.AddAttribute(43, "Value", empleado.FechaContrato);
            builder.AddAttribute(44, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, valor => empleado.FechaContrato = valor));
            builder.AddAttribute(45, "ValueExpression", (Expression<Func<DateTime>>)(() => empleado.FechaContrato));
            builder.CloseComponent();
            AgregarValidacion(builder, 46, () => empleado.FechaContrato);
            builder.CloseElement();

            builder.OpenElement(47, "button");
            builder.AddAttribute(48, "class", "btn btn-primary");
            builder.AddAttribute(49, "type", "submit");
            builder.AddContent(50, btnTexto);
            builder.CloseElement();
            builder.AddMarkupContent(51, "\n\n    ");
            builder.AddMarkupContent(52, "<a class=\"btn btn-warning\" href=\"empleados\">Volver</a>");
        }

        /// <summary>
        /// OpenRegion gives the nested frames their own sequence scope. T must match the field's
        /// type so that ValidationMessage&lt;T&gt; resolves For to the same field the input
        /// registered.
        /// </summary>
        private static void AgregarValidacion<T>(RenderTreeBuilder builder, int secuencia, Expression<Func<T>> campo)
        {
            builder.OpenRegion(secuencia);
            builder.OpenComponent<ValidationMessage<T>>(0);
            builder.AddAttribute(1, "For", campo);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            if(idEmpleadoEditar != 0)
            {
                // The service's result replaces the whole model, including any defaults set
                // before.
                empleado = await empleadoService.Buscar(idEmpleadoEditar);
                btnTexto = "Actualizar Empleado";
                titulo = "Editar Empleado";
            }
            else
            {
                // A new employee's hire date defaults to today's date, with no time part.
                empleado.FechaContrato = DateTime.Today;
                btnTexto = "Guardar Empleado";
                titulo = "Nuevo Empleado";
            }

            // This loads after the employee in both branches; until it completes, the dropdown
            // shows only the placeholder.
            listaDepartamento = await departamentoService.Lista();
        }


        private string imagePath;
        /// <summary>
        /// Reads the selected file, throwing if it exceeds 512000 bytes, and keeps the contents as
        /// bare base64 in imagePath, without a data: prefix.
        /// </summary>
        private async Task HandleFileChange(InputFileChangeEventArgs e)
        {
            var archivoImagen = e.File;
            if (archivoImagen != null)
            {
                using var stream = archivoImagen.OpenReadStream(512000);
                using MemoryStream result = new();
                await stream.CopyToAsync(result);

                imagePath = Convert.ToBase64String(result.ToArray());
            }
        }


        public string Imagen64;
        private async Task OnFileChange(InputFileChangeEventArgs e)
        {
            // Only the client-supplied file name is checked, case-insensitively. For "foto.JPG"
            // the lowered extension ".jpg" passes, but ".jpeg" or ".gif" do not. Files that fail
            // the check are skipped without any message.
            var info = new FileInfo(e.File.Name);
            if (info.Extension.ToLower().Contains(".jpg") || info.Extension.ToLower().Contains(".png"))
            {
                // The extension keeps its original case: ".png" gives "image/png", while
                // "foto.JPG" gives "image/JPG".
                string extensionImagen = "image/"+ info.Extension.Replace(".","");
                // The browser scales the image to fit within 450 by 300 pixels, keeping its aspect
                // ratio, and converts it to the requested format.
                var imagenCargada = await e.File.RequestImageFileAsync(extensionImagen, 450, 300);

                // The buffer is sized from the resized image's reported size and filled over as many
                // reads as the stream needs. The 512000 limit still applies and throws if it is
                // exceeded.
                byte[] dataImagen = new byte[imagenCargada.Size];
                using var stream = imagenCargada.OpenReadStream(512000);
                await stream.ReadExactlyAsync(dataImagen);

                // Imagen64 carries a data URL prefix so it can serve as an image source. The model
                // receives bare base64 for the services to send.
                Imagen64 = $"data:{extensionImagen};base64,{Convert.ToBase64String(dataImagen)}";
                empleado.ImagenBase64 = Convert.ToBase64String(dataImagen);
            }

        }

        /// <summary>
        /// The EditForm calls this only after data-annotation validation passes. The same route id
        /// test as in OnInitializedAsync chooses between create and update.
        /// </summary>
        private async Task OnValidSubmit()
        {
            int id = 0;
            if(idEmpleadoEditar == 0)
            {
                id = await empleadoService.Guardar(empleado);
            }
            else
            {
                id = await empleadoService.Editar(empleado);
            }

            // A returned id of 0 counts as failure: the page stays open with the entered data and
            // shows nothing.
            if (id != 0)
            {
                if (!string.IsNullOrEmpty(imagePath))
                {
                    Byte[] bytes = Convert.FromBase64String(empleado.ImagenBase64);
                }

                // With forceLoad false, routing stays client-side. With replace false, a history
                // entry is added, so Back returns to the form.
                navegacion.NavigateTo("/empleados", false, false);
            }

        }

    }
}
