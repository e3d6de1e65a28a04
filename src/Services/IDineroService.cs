/*
 * Declares one parameterless async call that returns a list of DineroDTO records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BlazorCrud.Shared;

namespace BlazorCrud.Client.Services
{
    public interface IDineroService
    {
        Task<List<DineroDTO>> Lista();

    }
}
