/*
 * Holds the current Icon list, edited by appending, or by removing by code, and loads or saves
 * named lists asynchronously. It also exposes icon lists in a dictionary keyed by string, and is
 * disposable.
 */
using BelveRio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelveRio.Infrastructure
{
    public interface IIconListProvider : IDisposable
    {
        void Append(Icon pmIcon);

        void Remove(string pmCode);

        Task<IEnumerable<Icon>> ReadAsync(string pmListName);

        Task<string> WriteAsync(string pmListName);

        List<Icon> CurrentList { get; }

        Dictionary<string, List<Icon>> IconsDictionary { get; }
    }
}
