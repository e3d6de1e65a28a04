// Stand-in for the package CurrieTechnologies.Razor.SweetAlert2, which the registry does not serve:
// only the members that the client calls. It hands each alert to the npm package sweetalert2
// (window.Swal.fire, loaded by index.html) and returns what the person chose.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace CurrieTechnologies.Razor.SweetAlert2
{
    /// <summary>
    /// Only Error and Question exist in this stub; the library's SweetAlertIcon also offers
    /// Success, Warning and Info.
    /// </summary>
    public class SweetAlertIcon
    {
        public static readonly SweetAlertIcon Error = new SweetAlertIcon("error");
        public static readonly SweetAlertIcon Question = new SweetAlertIcon("question");

        private readonly string _valor;

        private SweetAlertIcon(string valor)
        {
            _valor = valor;
        }

        public override string ToString() => _valor;
    }

    public class SweetAlertOptions
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public SweetAlertIcon Icon { get; set; }
        public bool ShowCancelButton { get; set; }
    }

    /// <summary>
    /// Only IsConfirmed here; the library's result also carries IsDenied, IsDismissed and Value.
    /// </summary>
    public class SweetAlertResult
    {
        public bool IsConfirmed { get; set; }
    }

    public class SweetAlertService
    {
        private readonly IJSRuntime _js;

        public SweetAlertService(IJSRuntime js)
        {
            _js = js;
        }

        public Task<SweetAlertResult> FireAsync(string title, string text, SweetAlertIcon icon)
        {
            return FireAsync(new SweetAlertOptions { Title = title, Text = text, Icon = icon });
        }

        public async Task<SweetAlertResult> FireAsync(SweetAlertOptions options)
        {
            return await _js.InvokeAsync<SweetAlertResult>("Swal.fire", new
            {
                title = options.Title,
                text = options.Text,
                icon = options.Icon?.ToString(),
                showCancelButton = options.ShowCancelButton
            });
        }
    }

    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddSweetAlert2(this IServiceCollection services)
        {
            return services.AddScoped<SweetAlertService>();
        }
    }
}
