/*
 * A popup that shows a text in TbText, set through its constructor. Disposing it releases one
 * SafeFileHandle that wraps IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;

namespace SolriNia.WPF.Document;

/// <summary>
/// Interaction logic for InfoPopup.xaml
/// </summary>
public partial class InfoPopup : IDisposable
{

	#region Constructors

	/// <summary>
	/// Constructor
	/// </summary>
	public InfoPopup()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public InfoPopup(string pmText)
		: this()
	{
		// Chaining to this() runs InitializeComponent first, so TbText exists before its text is
		// set.
		TbText.Text = pmText;
	}

	#endregion

	#region Dispose

	bool rtDisposed;
	readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	void Dispose(bool pmDisposing)
	{
		// Repeated Dispose calls return here after the first one.
		if ( rtDisposed ) return;
		if ( pmDisposing )
		{
			rtHandle.Dispose();

		}

		rtDisposed = true;
	}
	#endregion
}
