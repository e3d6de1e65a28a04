/*
 * A Razor page at /pagos, limited to the Administrador role, that spreads an amount over a
 * client's pending invoices and posts one payment per invoice. On start it loads the receipt
 * correlatives and the register states from ICorrelativoService, and then the invoices if IdClie
 * is set. The Buscar Cliente button opens a modal hosting BuscarClientes, and picking a client
 * there fills the form and reloads that client's invoices. DISTRIBUIR writes each invoice's
 * MontoAPagar and the concept text, and PROCESAR PAGO then posts every invoice with the first
 * receipt number and the first register code. The render tree is built by hand, with
 * RenderFormulario supplying the EditForm body, and all page state lives in the pago model, the
 * list fields and showModal.
 */
using BlazorCrud.Client.Componentes;
using BlazorCrud.Client.Services;
using BlazorCrud.Shared;
using CurrieTechnologies.Razor.SweetAlert2;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Threading.Tasks;


namespace BlazorCrud.Client.Pages
{
    /// <summary>
    /// Both attributes apply together, so the page needs a signed-in user who also holds the
    /// Administrador role.
    /// </summary>
    [Authorize]
    [Authorize(Roles = "Administrador")]
    [Route("/pagos")]
    public class Pagos : ComponentBase
    {

        /// <summary>
        /// HttpClient is used directly for the invoice query and the payment posts, while
        /// ICorrelativoService supplies the receipt and register lists.
        /// </summary>
        [Inject] private HttpClient HttpClient { get; set; }
        [Inject] private ListarFacturaService lsFactura { get; set; }
        [Inject] private ICorrelativoService lsCorrelativo { get; set; }
        [Inject] private IClienteService lsClientes { get; set; }
        [Inject] private SweetAlertService Swal { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
        [Inject] private IJSRuntime JSRuntime { get; set; }

        [Parameter]
        public EventCallback HideModal { get; set; }
        [Parameter]
        public int IdClie { get; set; }
        public string USUARIO { get; set; }

        private bool hideCodDeudaColumn = true;
        /// <summary>
        /// Fecha is taken once, when the component is created, and is shown in a disabled input.
        /// InsertarPagoEnBD does not receive it, so the payment request carries no date from this
        /// model.
        /// </summary>
        Pago pago = new Pago { Fecha = DateTime.Now };

        /// <summary>
        /// Starts as an empty list rather than null, so the table renders headers and no rows until
        /// invoices are fetched. The null branch in RenderFormulario shows a message instead.
        /// </summary>
        List<FacturasPendienteDTO>? facturasPendientes = new List<FacturasPendienteDTO>();
        /// <summary>
        /// Each entry is shown as a read-only receipt box, but EnviarPago uses only the first entry
        /// of this list and the first entry of EstadoCaja.
        /// </summary>
        private List<CorrelativoReciboDTO> CorrelativoRecibo = new List<CorrelativoReciboDTO>();
        private List<EstadoCajaDTO> EstadoCaja = new List<EstadoCajaDTO>();

        /// <summary>
        /// The sequence numbers passed to the builder must stay fixed literals for each call site,
        /// because the renderer's diff matches elements by them. RenderFormulario uses 36 to 142,
        /// so the numbering runs on from the EditForm at 33–35 to 143 here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The fas and fab icon classes on the buttons come from this stylesheet. The script
            // element loads the SweetAlert2 library that the inline alerta functions call as Swal.
            builder.AddMarkupContent(0, "<link rel=\"stylesheet\" href=\"https://cdnjs.cloudflare.com/ajax/libs/font-awesome/5.15.3/css/all.min.css\">\r\n");
            builder.OpenElement(1, "script");
            builder.AddAttribute(2, "src", "https://cdn.jsdelivr.net/npm/sweetalert2@11");
            builder.CloseElement();
            builder.AddMarkupContent(3, "\r\n\r\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "style", "background-color:ghostwhite");
            builder.AddAttribute(6, "class", "container mt-5");
            builder.AddMarkupContent(7, "<div class=\"container mt-5 text-center\"><h2 style=\"font-weight: bold;\" class=\"mb-4\">REGISTRO DE PAGOS</h2></div>\r\n    ");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "style", "color: white;");
            builder.AddAttribute(10, "class", "d-flex justify-content-end");
            builder.OpenElement(11, "button");
            builder.AddAttribute(12, "type", "button");
            builder.AddAttribute(13, "style", "background-image: linear-gradient(180deg, #345bdb 0%, #2eccaf 70%); color: white;");
            builder.AddAttribute(14, "class", "btn btn-info");
            // ShowModal is wrapped in an EventCallback, so the page re-renders after the click and
            // the modal block at the end of this method appears.
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowModal));
            builder.AddContent(16, "Buscar Cliente");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n    ");

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "form-group");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "form-group mt-4 d-flex align-items-center");
            builder.AddMarkupContent(22, "<label for=\"correlativoRec\" style=\"font-weight: bold;\">  Recibo a Generar:  </label>");
            // One disabled box is rendered per correlative entry. No box appears until
            // CargarCorrelativo has returned a non-empty list.
            foreach (var item in CorrelativoRecibo)
            {
                builder.OpenComponent<InputText>(23);
                builder.AddAttribute(24, "style", "width:85px; height:30px; background-color:yellowgreen; font-weight: bold; margin-left: 10px;");
                builder.AddAttribute(25, "id", "correlativoRec");
                builder.AddAttribute(26, "class", "form-control");
                builder.AddAttribute(27, "disabled", true);
                builder.AddAttribute(28, "readonly", true);
                builder.AddAttribute(29, "Value", item.RECIBO);
                // The input is disabled and read-only, so the user never edits the receipt. The
                // binding only keeps the component's expected Value/ValueChanged pair.
                builder.AddAttribute(30, "ValueChanged", EventCallback.Factory.Create<string>(this, value => item.RECIBO = value));
                builder.AddAttribute(31, "ValueExpression", (Expression<Func<string>>)(() => item.RECIBO));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(32, "\r\n    ");

            builder.OpenComponent<EditForm>(33);
            builder.AddAttribute(34, "Model", pago);
            // The EditContext argument is ignored. The lambda hands RenderFormulario over as the
            // form's fragment, so the form body is rebuilt from the current pago and invoice list
            // on every render.
            builder.AddAttribute(35, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormulario));
            builder.CloseComponent();
            builder.AddMarkupContent(143, "\r\n         <p></p>\r\n    ");

            builder.OpenElement(144, "button");
            builder.AddAttribute(145, "type", "button");
            builder.AddAttribute(146, "class", "btn btn-success");
            // DistribuirPago changes MontoAPagar on the listed invoices and Concepto on pago. The
            // re-render after the click shows both changes in the table and in the textarea.
            builder.AddAttribute(147, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DistribuirPago));
            builder.AddMarkupContent(148, "<i class=\"fas fa-hand-holding-usd\"></i> \r\n        DISTRIBUIR\r\n    ");
            builder.CloseElement();
            builder.AddMarkupContent(149, "\r\n\r\n    ");

            builder.OpenElement(150, "button");
            builder.AddAttribute(151, "class", "btn btn-primary");
            // EnviarPago posts whatever MontoAPagar values the invoices hold at that moment.
            // Pressing it before DISTRIBUIR sends the zeros set by GetFacturasPendientes.
            builder.AddAttribute(152, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EnviarPago));
            builder.AddMarkupContent(153, "<i class=\"fab fa-cc-visa\"></i> \r\n        <i class=\"fab fa-cc-mastercard\"></i> \r\n        <i class=\"fas fa-money-bill-wave\"></i> \r\n        PROCESAR PAGO\r\n    ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(154, "\r\n");

            builder.AddMarkupContent(155, "<style>\r\n    .button-container {\r\n        display: flex;\r\n        flex-wrap: wrap;\r\n        justify-content: center;\r\n        align-items: center;\r\n        gap: 15px;\r\n        margin-top: 35px;\r\n    }\r\n\r\n    .custom-alert {\r\n        display: none;\r\n        position: fixed;\r\n        top: 50%;\r\n        left: 50%;\r\n        transform: translate(-50%, -50%);\r\n        padding: 15px;\r\n        background-color: #f8d7da;\r\n        border: 1px solid #f5c6cb;\r\n        border-radius: 5px;\r\n        color: #721c24;\r\n    }\r\n\r\n        .custom-alert.show {\r\n            display: block;\r\n        }\r\n\r\n    .concepto-textarea {\r\n        overflow: auto; /* Añadir scroll si el contenido es demasiado grande */\r\n        height: auto; /* Ajustar la altura según tus necesidades */\r\n        font-size: 12px; /* Reducir el tamaño de la fuente si es necesario */\r\n    }\r\n    .custom-datagrid {\r\n        background-color: #f8f8f8;\r\n\r\n    .report-button {\r\n        background-color: #007bff;\r\n        color: white;\r\n        border: none;\r\n        padding: 15px;\r\n        border-radius: 8px;\r\n        cursor: pointer;\r\n        transition: background-color 0.3s;\r\n        font-size: 16px;\r\n        width: 200px; /*Establece un ancho fijo para todos los botones*/\r\n    }\r\n\r\n    .concepto-input {\r\n        overflow: auto; /* Añadir scroll si el contenido es demasiado grande */\r\n        height: 60px; /* Ajustar la altura según tus necesidades */\r\n        font-size: 14px; /* Reducir el tamaño de la fuente si es necesario */\r\n    }\r\n    .modal-background {\r\n        position: fixed;\r\n        top: 0;\r\n        left: 0;\r\n        width: 100%;\r\n        height: 100%;\r\n        background-color: rgba(0, 0, 0, 0.5); /* Fondo oscuro semi-transparente */\r\n        display: flex;\r\n        justify-content: center;\r\n        align-items: center;\r\n        z-index: 999; /* Asegúrate de que el fondo esté en la parte superior */\r\n    }\r\n\r\n    .modal-fullscreen {\r\n        width: 70vw;\r\n        height: 90vh;\r\n        margin: 0;\r\n        position: center;\r\n    }\r\n\r\n    .report-button:hover {\r\n        background-color: #0056b3;\r\n    }\r\n</style>\r\n\r\n");

            builder.OpenElement(156, "script");
            // Defines the global functions called through JSRuntime. alerta2 and alerta3 report
            // the DistribuirPago input errors, and alerta4 confirms a processed payment; its OK
            // reloads the whole page.
            builder.AddMarkupContent(157, "\r\n    // Define the JavaScript function\r\n    function alerta() {\r\n        Swal.fire({\r\n            icon: \"error\",\r\n            title: \"Oops...\",\r\n            text: \"Aun esta opcion no esta disponible\",\r\n            \r\n        });\r\n    }\r\n    function alerta2() {\r\n        Swal.fire({\r\n            icon: \"error\",\r\n            title: \"Opss...\",\r\n            text: \"Asegúrese de ingresar El Monto a Distribuir o tener facturas pendientes.\",\r\n\r\n        });\r\n    }\r\n\r\n    function alerta3() {\r\n        Swal.fire({\r\n            icon: \"error\",\r\n            title: \"Opss...\",\r\n            text: \"El valor en Información Adicional no es válido\",\r\n\r\n        });\r\n        \r\n    }\r\n\r\n    function alerta4() {\r\n        Swal.fire({\r\n            title: \"Pago Procesado\",\r\n            icon: \"success\",\r\n            showCancelButton: false,\r\n            confirmButtonColor: \"#3085d6\",\r\n            confirmButtonText: \"OK\"\r\n        }).then((result) => {\r\n            if (result.isConfirmed) {\r\n                location.reload();\r\n            }\r\n        });\r\n    }\r\n\r\n\r\n\r\n  \r\n  \r\n\r\n\r\n");
            builder.CloseElement();

            // The modal exists in the tree only while showModal is true. Closing it removes the
            // BuscarClientes instance, so each opening starts a fresh one.
            if (showModal)
            {
                builder.OpenElement(158, "div");
                builder.AddAttribute(159, "class", "modal-background");
                builder.OpenElement(160, "div");
                builder.AddAttribute(161, "class", "modal");
                builder.AddAttribute(162, "tabindex", "-1");
                builder.AddAttribute(163, "role", "dialog");
                builder.AddAttribute(164, "style", "display:block;");
                builder.OpenElement(165, "div");
                builder.AddAttribute(166, "class", "modal-dialog modal-xl");
                builder.AddAttribute(167, "role", "document");
                builder.OpenElement(168, "div");
                builder.AddAttribute(169, "class", "modal-content");

                builder.OpenElement(170, "div");
                builder.AddAttribute(171, "class", "modal-header");
                builder.AddAttribute(172, "style", "background-image: linear-gradient(to right, green, #D1F2EB , green);");
                builder.AddMarkupContent(173, "<h4 class=\"modal-title\">Clientes</h4>\r\n                        ");
                builder.OpenElement(174, "button");
                builder.AddAttribute(175, "type", "button");
                builder.AddAttribute(176, "class", "btn btn-danger");
                builder.AddAttribute(177, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, hideModal));
                builder.AddContent(178, "Cerrar");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(179, "\r\n                    ");

                builder.OpenElement(180, "div");
                builder.AddAttribute(181, "class", "modal-body");
                builder.AddAttribute(182, "style", "color: black; background-color: whitesmoke;");
                builder.OpenElement(183, "div");
                builder.AddAttribute(184, "style", "background-color: white; width: 100%; height: 100%;");
                builder.OpenComponent<BuscarClientes>(185);
                // The child's HideModal and the Cerrar button both close the modal through the
                // same hideModal method.
                builder.AddAttribute(186, "HideModal", EventCallback.Factory.Create(this, hideModal));
                // This is passed as a plain Action, not an EventCallback, so invoking it does not
                // re-render this page by itself. SeleccionarClienteDesdeModal ends with hideModal,
                // whose StateHasChanged does that.
                builder.AddAttribute(187, "OnClienteSeleccionado", (Action<ClienteDTO>)SeleccionarClienteDesdeModal);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(188, "\r\n                    <div class=\"modal-footer\" style=\"background-color: white\"></div>");

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Body of the EditForm: the read-only client fields, the invoice table, the total-debt
        /// label, the amount input and the concept box. DataAnnotationsValidator checks a field
        /// when its input reports a change. The DISTRIBUIR and PROCESAR buttons sit outside the
        /// form and do not consult the validation state.
        /// </summary>
        private void RenderFormulario(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(36);
            builder.CloseComponent();
            builder.AddMarkupContent(37, "\r\n\r\n        ");

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "form-group");
            builder.AddMarkupContent(40, "<label style=\"font-weight: bold\" for=\"fecha\">Fecha: </label>\r\n            ");
            builder.OpenComponent<InputDate<DateTime>>(41);
            builder.AddAttribute(42, "style", "width:150px; height:30px; ");
            builder.AddAttribute(43, "id", "fecha");
            builder.AddAttribute(44, "class", "form-control");
            builder.AddAttribute(45, "disabled", true);
            builder.AddAttribute(46, "readonly", true);
            // Shows the creation time stored in pago.Fecha. The input is disabled, so ValueChanged
            // does not fire from the user.
            builder.AddAttribute(47, "Value", pago.Fecha);
            builder.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => pago.Fecha = value));
            builder.AddAttribute(49, "ValueExpression", (Expression<Func<DateTime>>)(() => pago.Fecha));
            builder.CloseComponent();
            builder.AddMarkupContent(50, "\r\n            ");
            builder.OpenComponent<ValidationMessage<DateTime>>(51);
            builder.AddAttribute(52, "For", (Expression<Func<DateTime>>)(() => pago.Fecha));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(53, "\r\n\r\n\r\n        ");

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "form-group");
            builder.AddMarkupContent(56, "<label style=\"font-weight: bold\" for=\"cliente\">Nombre Cliente:</label>\r\n            ");
            builder.OpenComponent<InputText>(57);
            builder.AddAttribute(58, "style", " height:30px");
            builder.AddAttribute(59, "id", "cliente");
            builder.AddAttribute(60, "class", "form-control");
            builder.AddAttribute(61, "disabled", true);
            builder.AddAttribute(62, "readonly", true);
            // Name and document are filled only by SeleccionarClienteDesdeModal, from the chosen
            // ClienteDTO.
            builder.AddAttribute(63, "Value", pago.Cliente);
            builder.AddAttribute(64, "ValueChanged", EventCallback.Factory.Create<string>(this, value => pago.Cliente = value));
            builder.AddAttribute(65, "ValueExpression", (Expression<Func<string>>)(() => pago.Cliente));
            builder.CloseComponent();
            builder.AddMarkupContent(66, "\r\n            ");
            builder.OpenComponent<ValidationMessage<string>>(67);
            builder.AddAttribute(68, "For", (Expression<Func<string>>)(() => pago.Cliente));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(69, "\r\n        ");

            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "form-group");
            builder.AddMarkupContent(72, "<label style=\"font-weight: bold\" for=\"cliente\">Documento de Identidad:</label>\r\n            ");
            builder.OpenComponent<InputText>(73);
            builder.AddAttribute(74, "style", "width:160px; height:30px");
            builder.AddAttribute(75, "id", "Documento");
            builder.AddAttribute(76, "class", "form-control");
            builder.AddAttribute(77, "disabled", true);
            builder.AddAttribute(78, "readonly", true);
            builder.AddAttribute(79, "Value", pago.Documento);
            builder.AddAttribute(80, "ValueChanged", EventCallback.Factory.Create<string>(this, value => pago.Documento = value));
            builder.AddAttribute(81, "ValueExpression", (Expression<Func<string>>)(() => pago.Documento));
            builder.CloseComponent();
            builder.AddMarkupContent(82, "\r\n            ");
            builder.OpenComponent<ValidationMessage<string>>(83);
            builder.AddAttribute(84, "For", (Expression<Func<string>>)(() => pago.Documento));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(85, "\r\n\r\n        <hr style=\"color:darkgreen; font-weight: bold ; height:5px\">");

            // GetFacturasPendientes replaces the list with the deserialized response, so this
            // check guards against a list that is not the initial empty one.
            if (facturasPendientes != null)
            {
                builder.OpenElement(86, "table");
                builder.AddAttribute(87, "class", "excel-table table-bordered table-striped table-hover");
                builder.AddAttribute(88, "style", "font-size: 12px; height: 40px;");
                builder.OpenElement(89, "thead");
                builder.OpenElement(90, "tr");
                builder.AddMarkupContent(91, "<th>FACTURA</th>");
                // hideCodDeudaColumn starts as true, so the COD_DEUDA header and cells are left out,
                // and both checks must match to keep the columns aligned.
                if (!hideCodDeudaColumn)
                {
                    builder.AddMarkupContent(92, "<th>COD_DEUDA</th>");
                }
                builder.AddMarkupContent(93, "<th>FECHA</th>                        \r\n                        \r\n                        ");
                builder.AddMarkupContent(94, "<th>MONTO</th>\r\n                        ");
                builder.AddMarkupContent(95, "<th>A Pagar</th>");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(96, "\r\n                ");

                builder.OpenElement(97, "tbody");
                foreach (var factura in facturasPendientes)
                {
                    builder.OpenElement(98, "tr");
                    builder.OpenElement(99, "td");
                    builder.AddContent(100, factura.FACTURA);
                    builder.CloseElement();
                    if (!hideCodDeudaColumn)
                    {
                        builder.OpenElement(101, "td");
                        builder.AddContent(102, factura.COD_DEUDA);
                        builder.CloseElement();
                    }
                    builder.OpenElement(103, "td");
                    builder.AddContent(104, factura.FECHA);
                    builder.CloseElement();
                    builder.AddMarkupContent(105, "\r\n                            \r\n                            ");
                    builder.OpenElement(106, "td");
                    // Amounts use the invariant culture with a group separator, so a debt of
                    // 1250.5 shows as 1,250.50 whatever the browser culture.
                    builder.AddContent(107, factura.DEUDA.ToString("#,##0.00", CultureInfo.InvariantCulture));
                    builder.CloseElement();
                    builder.AddMarkupContent(108, "\r\n                            ");
                    builder.OpenElement(109, "td");
                    // Shows 0 after a load and the distributed share after DISTRIBUIR; this is the
                    // value EnviarPago posts for the row.
                    builder.AddContent(110, factura.MontoAPagar.ToString("#,##0.00", CultureInfo.InvariantCulture));
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(111, "<p>La lista de facturas pendientes está vacía o es nula.</p>");
            }

            builder.OpenComponent<Blazorise.Label>(112);
            builder.AddAttribute(113, "style", "font-size:22px");
            builder.AddAttribute(114, "class", "text");
            // The lambda parameter is the builder for the label's content. The figure is the
            // client's TOTAL_DEUDA, copied into pago.Monto on selection, not a sum of the table
            // rows.
            builder.AddAttribute(115, "ChildContent", (RenderFragment)(deuda =>
            {
                deuda.AddContent(116, "Deuda Total: ");
                deuda.AddContent(117, pago.MontoFormateado);
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(118, "\r\n       <p></p>\r\n\r\n        ");

            builder.OpenElement(119, "div");
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "form-group");
            builder.AddMarkupContent(122, "<label for=\"informacionAdicional\">Monto a Pagar:</label>\r\n                ");
            builder.OpenComponent<InputText>(123);
            builder.AddAttribute(124, "style", "background-color:beige; font-weight: bold;");
            builder.AddAttribute(125, "id", "informacionAdicional");
            builder.AddAttribute(126, "class", "form-control");
            // The typed amount stays a string in pago.InformacionAdicional until DistribuirPago
            // parses it. Nothing here restricts the input to numbers.
            builder.AddAttribute(127, "Value", pago.InformacionAdicional);
            builder.AddAttribute(128, "ValueChanged", EventCallback.Factory.Create<string>(this, value => pago.InformacionAdicional = value));
            builder.AddAttribute(129, "ValueExpression", (Expression<Func<string>>)(() => pago.InformacionAdicional));
            builder.CloseComponent();
            builder.AddMarkupContent(130, "\r\n                ");
            builder.OpenComponent<ValidationMessage<string>>(131);
            builder.AddAttribute(132, "For", (Expression<Func<string>>)(() => pago.InformacionAdicional));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(133, "\r\n\r\n        ");

            builder.OpenElement(134, "div");
            builder.AddAttribute(135, "class", "form-group");
            builder.AddMarkupContent(136, "<label for=\"concepto\">Concepto:</label>\r\n            ");
            builder.OpenElement(137, "textarea");
            builder.AddAttribute(138, "id", "concepto");
            builder.AddAttribute(139, "class", "form-control concepto-textarea");
            // The textarea is read-only in the browser, and its text comes from pago.Concepto as
            // written by DistribuirPago. The onchange binder and SetUpdatesAttributeName form the
            // usual two-way value binding for a plain element.
            builder.AddAttribute(140, "readonly");
            builder.AddAttribute(141, "value", BindConverter.FormatValue(pago.Concepto));
            builder.AddAttribute(142, "onchange", EventCallback.Factory.CreateBinder(this, value => pago.Concepto = value, pago.Concepto));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The loads run one after another, in the order receipts, registers, invoices. The first
        /// render happens at the first await that does not complete at once, so the page can appear
        /// with empty lists that fill in later.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await CargarCorrelativo();
            await ListarEstadoDeCaja();
            await LoadData();
           

            await base.OnInitializedAsync();
        }

        private async Task MostrarAlerta()
        {
            await JSRuntime.InvokeVoidAsync("alerta");
        }



        private async Task CargarCorrelativo()
        {
            // Replaces the list wholesale with the service result. Its first entry supplies RECIBO
            // for every payment in EnviarPago.
            CorrelativoRecibo = await lsCorrelativo.Lista();
        }


        private async Task ListarEstadoDeCaja()
        {
            // Replaces the list wholesale. Its first entry supplies CODIGO_CAJA for every payment
            // in EnviarPago.
            EstadoCaja = await lsCorrelativo.ListaIdCaja();
        }

        private async Task LoadData()
        {

            // Without a client code there is nothing to query, so the list already held is kept
            // unchanged.
            if(IdClie != 0)

            {
                facturasPendientes = await GetFacturasPendientes();
            }

        }

        /// <summary>
        /// Form model for the page. Monto holds the selected client's total debt,
        /// InformacionAdicional the amount typed to distribute, and Concepto the text that
        /// DistribuirPago builds.
        /// </summary>
        public class Pago
        {
            public DateTime Fecha { get; set; }
            public string? Cliente { get; set; }
            public string? Documento { get; set; }
            public decimal Monto { get; set; }

            public string MontoFormateado
            {
                // Uses the same invariant "#,##0.00" format as the table, so 1234.5 becomes
                // 1,234.50.
                get { return Monto.ToString("#,##0.00", System.Globalization.CultureInfo.InvariantCulture); }
            }
            public string Distribuir { get; set; }
            public string InformacionAdicional { get; set; }
            public string Concepto { get; set; }
            public string CorrelativoRec { get; set; }

        }

        /// <summary>
        /// Posts one payment per listed invoice, in list order. Success runs alerta4, whose OK
        /// reloads the page and with it every list. A failure stops the loop at that invoice and
        /// shows the SweetAlert error; payments already posted by earlier passes stay sent.
        /// </summary>
        private async Task EnviarPago()
        {
            var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
            // This is the Name claim's value, not a numeric id, and it is passed as the user
            // segment of every payment. It is null when the claim is absent.
            var usuarioId = authState.User.FindFirst(ClaimTypes.Name)?.Value;

            try
            {
                // Every invoice is posted with its current MontoAPagar, 0 included, so invoices
                // that DistribuirPago did not reach are sent with 0.
                foreach (var factura in facturasPendientes)
                {
                    // These are read on each pass, but the lists do not change inside the loop, so
                    // all invoices share one receipt and one register. If either list is empty,
                    // the RECIBO or CODIGO_CAJA access throws and the catch below handles it.
                    var primerCorrelativo = CorrelativoRecibo.FirstOrDefault();
                    var estadoCaja = EstadoCaja.FirstOrDefault();

                    await InsertarPagoEnBD(factura.FACTURA,usuarioId, factura.COD_DEUDA, factura.MontoAPagar, primerCorrelativo.RECIBO, estadoCaja.CODIGO_CAJA);
                }

                // Mostrar alerta después de enviar todos los pagos
                await JSRuntime.InvokeVoidAsync("alerta4");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al enviar pagos: " + ex.Message);
                await Swal.FireAsync("Error", "Ocurrió un error al procesar el pago", SweetAlertIcon.Error);
            }
        }

        /// <summary>
        /// Posts a single invoice payment. Both HTTP errors and exceptions are written to the
        /// console and then thrown to the caller, so no success is shown for a lost payment.
        /// </summary>
        private async Task InsertarPagoEnBD(string FACTURA,string USUARIO ,int COD_DEUDA, decimal MontoaPagar, string Recibo, int Cod_Caja)
        {
            try
            {
                // Formatea el MontoaPagar antes de enviar
                var montoAPagarFormatted = MontoaPagar.ToString("0.00", CultureInfo.InvariantCulture);

                Console.WriteLine("Monto a pagar que se envía a la base de datos: " + montoAPagarFormatted);

                // The same six values go both into the URL path and into an anonymous JSON body.
                // The amount travels as the preformatted string, so 1250.5 goes as 1250.50, with a
                // dot and no group separator.
                var response = await HttpClient.PostAsJsonAsync(
                    $"/api/Pago/AgregarPago/{FACTURA}/{USUARIO}/{COD_DEUDA}/{montoAPagarFormatted}/{Recibo}/{Cod_Caja}",
                    new { FACTURA, USUARIO, COD_DEUDA, montoAPagarFormatted, Recibo, Cod_Caja });

                if (response.IsSuccessStatusCode)
                {
                    Console.WriteLine("Pago insertado correctamente.");
                }
                else
                {
                    Console.WriteLine($"Error al insertar pago. Código de estado: {response.StatusCode}");
                    // Throws HttpRequestException here. The catch below logs it a second time and
                    // then rethrows it to EnviarPago.
                    response.EnsureSuccessStatusCode();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al insertar el pago: " + ex.Message);
                throw;
            }
        }

   
        /// <summary>
        /// Public entry point that reloads the invoices for the current IdClie through LoadData.
        /// </summary>
        public async Task ejecutar()
        {
            await LoadData();
        }


        /// <summary>
        /// Fetches the pending invoices for IdClie and sets MontoAPagar to 0 on each one. The table
        /// and any post therefore start from 0 until DistribuirPago runs.
        /// </summary>
        private async Task<List<FacturasPendienteDTO>?> GetFacturasPendientes()
        {
            var facturas = await HttpClient.GetFromJsonAsync<List<FacturasPendienteDTO>>($"api/ProcedimientosAlmacenado/{IdClie}");

            // Inicializar MontoAPagar a cero al obtener facturas pendientes
            foreach (var factura in facturas)
            {
                factura.MontoAPagar = 0;
            }

            
            return facturas;
        }

        /// <summary>
        /// This is async void because it is handed to BuscarClientes as an
        /// Action&lt;ClienteDTO&gt;, and it has no Task to carry errors back, so the loads are
        /// wrapped in try/catch. It copies name, document and total debt into pago and sets IdClie
        /// before loading, so the query targets the new client. The typed amount and Concepto are
        /// kept from before.
        /// </summary>
        private async void SeleccionarClienteDesdeModal(ClienteDTO cliente)
        {
            pago.Cliente = cliente.NOMBRES;
            pago.Documento = cliente.DOCUMENTO;
            pago.Monto = cliente!.TOTAL_DEUDA;
            IdClie = cliente.CODIGO_CLIE;
            try
            {
                // Both calls run LoadData, so the invoice list is fetched twice and the second
                // response is the one kept.
                await ejecutar();

                await LoadData();
            }
            catch (Exception ex)
            {
                // A failed load must not leave the previous client's invoices under this client.
                facturasPendientes = new List<FacturasPendienteDTO>();
                Console.WriteLine("Error al cargar las facturas: " + ex.Message);
                await Swal.FireAsync("Error", "Ocurrió un error al cargar las facturas", SweetAlertIcon.Error);
            }


            // Runs after the loads in both outcomes. Its StateHasChanged re-renders the page with
            // the new client and invoices and removes the modal.
            hideModal();
        }


        /// <summary>
        /// Spreads the amount typed in "Monto a Pagar" over the pending invoices in list order,
        /// paying each in full while the money lasts and the first one it cannot cover in part.
        /// Example: debts 100, 50 and 80 with 170 entered give 100, 50 and 20, and the concept
        /// becomes "Saldo de las Facturas: A , B Pago parcial a la factura: C". Invoices after the
        /// partial one get 0, so nothing from an earlier distribution is left on them.
        /// </summary>
        private async void DistribuirPago()
        {
            // Requires a typed amount and at least one invoice. A value made only of whitespace
            // counts as nothing typed.
            if (string.IsNullOrWhiteSpace(pago.InformacionAdicional) || facturasPendientes.Count == 0)
            {
                await JSRuntime.InvokeVoidAsync("alerta2");
                return;
            }

            decimal montoDisponible;

            // NumberStyles.Any with the invariant culture takes the dot as the decimal mark and
            // the comma as a group separator, so "1,250.50" reads as 1250.50 while "1250,50" reads
            // as 125050. A negative amount is not valid either.
            if (!decimal.TryParse(pago.InformacionAdicional, NumberStyles.Any, CultureInfo.InvariantCulture, out montoDisponible) || montoDisponible < 0)
            {
                await JSRuntime.InvokeVoidAsync("alerta3");
                return;
            }

          

            // concepto collects the text, and conceptoAgregado records that one invoice has been
            // written. That flag picks ", " over the opening label and adds the leading space.
            string concepto = "";
            bool conceptoAgregado = false;

                // Zeroes the same objects the table shows, so the A Pagar column reflects this run
                // at the click's re-render. The distribution has no await, so it finishes before
                // that re-render.
                facturasPendientes.ForEach(f => f.MontoAPagar = 0);
          
                foreach (var factura in facturasPendientes)
                {
                    decimal montoFactura = factura.DEUDA;

                    // A debt equal to the money left counts as a full payment. With 150 entered
                    // and debts of 100 and 50, both are paid in full, and the check below stops
                    // the loop with 0 left.
                    if (montoDisponible >= montoFactura)
                    {
                        factura.MontoAPagar = montoFactura;
                        montoDisponible -= montoFactura;

                        if (conceptoAgregado)
                        {
                            concepto += " "; // Agregar un espacio si no es la primera factura
                        }

                        concepto += (conceptoAgregado ? ", " : "Saldo de las Facturas: ") + factura.FACTURA;
                        conceptoAgregado = true;
                    }
                    else
                    {
                        // Reached only when less money remains than this debt. Entering 0 lands
                        // here on the first invoice if its debt is above 0: it gets a partial
                        // payment of 0 and the concept "Pago parcial a la factura: A".
                        factura.MontoAPagar = montoDisponible;

                        if (conceptoAgregado)
                        {
                            concepto += " "; // Agregar un espacio si no es la primera factura
                        }

                        concepto += "Pago parcial a la factura: " + factura.FACTURA;
                        montoDisponible = 0;
                        conceptoAgregado = true;
                        break;
                    }

                    // Stops once the money is used up exactly by a full payment, so the following
                    // invoices keep the 0 set above.
                    if (montoDisponible == 0)
                    {
                        break;
                    }
                }
            // Concepto is overwritten, not appended, so each press of DISTRIBUIR replaces the
            // text. Money beyond the total of the debts is kept nowhere: 300 over 100, 50 and 80
            // pays all three in full and the 70 left is dropped.
            if (conceptoAgregado)
            {
                pago.Concepto = concepto;
            }

        }

        /// <summary>
        /// Read by BuildRenderTree to decide whether the client-search modal is added.
        /// </summary>
        private bool showModal;

        /// <summary>
        /// Needs no StateHasChanged, because it runs only from the button's EventCallback, which
        /// re-renders after the handler.
        /// </summary>
        private void ShowModal()
        {
            showModal = true;
        }

        private void hideModal()
        {
            showModal = false;
            // Called explicitly because this method also runs at the end of
            // SeleccionarClienteDesdeModal, which arrives through a plain Action that triggers no
            // automatic re-render.
            StateHasChanged();
        }
    }
}
