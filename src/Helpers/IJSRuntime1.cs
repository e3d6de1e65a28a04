/*
 * Declares a public class that has no fields, properties or methods.
 */
using Microsoft.JSInterop;

namespace BlazorCrud.Client.Helpers
{
    public class IJSRuntime1
    {
       
    }
}
