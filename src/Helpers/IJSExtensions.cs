/*
 * Extends IJSRuntime with a call to the browser-side saveAsFile function, passing it a file name
 * and the file's bytes.
 */
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace BlazorCrud.Client.Helpers
{
    public static class IJSExtensions
    {
       public static Task GuardarComo(this IJSRuntime js, string nombreArchivo, byte[] archivo)
        {
            return js.InvokeAsync<object>("saveAsFile", nombreArchivo, archivo).AsTask();
        }
    }
}
