/*
 * Contract for a disposable color picker that is initialized with a background color, signals
 * OnClosed and exposes a confirmation check and the chosen color.
 */
using CalvoVia.Appearance;
using System;
using System.Threading.Tasks;

namespace BelveRio.CommonControls
{
    public interface IColorPickerControl : IDisposable
    {
        event EventHandler OnClosed;

        Task Init(ArgbColor pmBackground);

        bool IsOkay();

        ArgbColor SelectedArgbColor { get; }
    }
}
