/*
 * Contract for a disposable control with an async Init, an OnClosed event and an IsOkay check.
 */
using System;
using System.Threading.Tasks;

namespace BelveRio.CommonControls
{
    public interface IRelationalDataSourceControl : IDisposable
    {
        event EventHandler OnClosed;
        Task Init();
        bool IsOkay();
    }
}
