// Stand-in for the package Blazored.SessionStorage, which the registry does not serve:
// only the members that the client calls, over the browser's sessionStorage through IJSRuntime.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Blazored.SessionStorage
{
    public interface ISessionStorageService
    {
        Task SetItemAsStringAsync(string key, string data);
        Task<string> GetItemAsStringAsync(string key);
    }

    public class SessionStorageService : ISessionStorageService
    {
        private readonly IJSRuntime _js;

        public SessionStorageService(IJSRuntime js)
        {
            _js = js;
        }

        public async Task SetItemAsStringAsync(string key, string data)
        {
            await _js.InvokeVoidAsync("sessionStorage.setItem", key, data);
        }

        public async Task<string> GetItemAsStringAsync(string key)
        {
            return await _js.InvokeAsync<string>("sessionStorage.getItem", key);
        }
    }

    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services)
        {
            return services.AddScoped<ISessionStorageService, SessionStorageService>();
        }
    }
}
