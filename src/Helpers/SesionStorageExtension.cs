/*
 * Saves objects to browser session storage as JSON strings and reads them back. Both methods use
 * System.Text.Json, so whatever GuardarStorage writes under a key, ObtenerStorage can deserialize
 * to the same type.
 */
using Blazored.SessionStorage;

namespace BlazorCrud.Client.Helpers
{
    public static class SesionStorageExtension
    {
        public static async Task GuardarStorage<T>(this ISessionStorageService sessionStorageService, string key, T item) where T : class
        {
            var jsonString = System.Text.Json.JsonSerializer.Serialize(item);
            await sessionStorageService.SetItemAsStringAsync(key, jsonString);
        }

        public static async Task<T> ObtenerStorage<T>(this ISessionStorageService sessionStorageService, string key) where T : class
        {
            var jsonString = await sessionStorageService.GetItemAsStringAsync(key);
            // When the stored string is null, the method returns null instead of calling
            // Deserialize.
            if (jsonString != null)
                return System.Text.Json.JsonSerializer.Deserialize<T>(jsonString);
            else
                return null;
        }    }
}
