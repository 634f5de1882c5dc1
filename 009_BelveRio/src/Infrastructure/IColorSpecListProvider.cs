/*
 * Holds a working list of ColorSpec entries. Entries are appended, or removed by hex string, and
 * named lists are loaded or saved asynchronously. The provider is disposable.
 */
using BelveRio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelveRio.Infrastructure
{
    public interface IColorSpecListProvider : IDisposable
    {
        void Append(ColorSpec pmColorSpec);

        void Remove(string pmHex);

        Task<IEnumerable<ColorSpec>> ReadAsync(string pmListName);

        Task<string> WriteAsync(string pmListName);

        public List<ColorSpec> List { get; }
    }
}
