/*
 * Drives a full-size login window that loads its sizing, colours, logo and background from
 * ConnectionHelper, Settings.Default and image folders beside the executable, and keeps password
 * and user name input under its own rules. The constructor upgrades saved settings,
 * OnSourceInitialized attaches a native message hook and restores the saved placement, and Loaded
 * hands control to the view model before CheckConnectionParameter applies the connection options.
 * Size and state changes then re-run the layout logic in SetUnsetWallpaper, while OnClosing saves
 * the window placement and OnClosed detaches from the view model. Logo and background files go
 * through the same checks: the file must exist, must load as a bitmap, and its file name can
 * choose the stretch mode.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GalmeVo.WPF.CommonControls;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.CommonControls.Structures;
using GalmeVo.WPF.CommonModels;
using GalmeVo.WPF.Controls;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.Properties;
using GalmeVo.WPF.StaticHelpers;
using GalmeVo.WPF.ViewModels;
using BelveRio.CommonControls;
using SolriNia.WPF.Helpers;
using Unity;
using GeneralHelper = GalmeVo.WPF.CommonControls.Helpers.GeneralHelper;



namespace GalmeVo.WPF.Windowses;

/// <summary>
/// Interaction logic for LoginFullWindow.xaml
/// </summary>
public partial class LoginFullWindow : Window, ILoginWindowView, IDisposable
{
	#region Fields

	/// <summary>
	///Store the previous values of window position. 
	///The window sometimes doesn't move with the mouse drag events. This is to 
	/// ensure that its properly positioned or sized wit the drag operation. 
	/// </summary>
	private static WINDOWPOS _prevPos;

	/// <summary>
	/// Show commands passed through the saved WindowPlacement. OnSourceInitialized turns a saved
	/// minimized state into a normal one so the window does not reopen minimized.
	/// </summary>
	private const int SwShownormal = 1;
	private const int SwShowminimized = 2;

	/// <summary>
	/// Guard flag that makes Dispose(bool) run its cleanup only once.
	/// </summary>
	private bool rtDisposed;

	/// <summary>
	/// Set when the password box gets focus on a connection with SecurePassword, and cleared by the
	/// first key press after that, which also empties the box.
	/// </summary>
	public bool shouldResetPassword;

	#endregion Fields

	#region Structures

	/// <summary>
	/// Field order and sizes follow the Win32 WINDOWPOS layout, so Marshal.PtrToStructure and
	/// StructureToPtr can read and write the lParam of the message directly. Reordering or retyping
	/// the fields would corrupt the data.
	/// </summary>
	internal struct WINDOWPOS
	{
		public IntPtr hwnd;
		public IntPtr hwndInsertAfter;
		public int x;
		public int y;
		public int cx;
		public int cy;
		public int flags;
	}

	#endregion Structures

	#region Enums

	/// <summary>
	/// Window Messages available and used in this implementation
	/// </summary>
	internal enum WM : int
	{
		WINDOWPOSCHANGING = 0x0046,
	}

	#endregion Enums

	#region Native Methods

	/// <summary>
	/// WindowPlacement is passed by reference. Its length field must hold the struct size before
	/// the call, which OnSourceInitialized sets.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "SetWindowPlacement")]
	private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WindowPlacement lpwndpl);

	[DllImport("user32.dll", EntryPoint = "GetWindowPlacement")]
	private static extern bool GetWindowPlacement(IntPtr hWnd, out WindowPlacement lpwndpl);

	#endregion Native Methods

	#region Constructor

	/// <summary>
	/// Both InitStarSettings and the Loaded handler read ViewModel, which casts DataContext.
	/// DataContext must therefore already hold a LoginWindowViewModel when this constructor runs.
	/// </summary>
	public LoginFullWindow()
	{
		InitializeComponent();
		InitStarSettings();
		// Upgrade copies user settings over from an earlier application version. Clearing and
		// saving the flag makes this happen only on the first run after a version change.
		if (Settings.Default.UpgradeRequired)
		{
			Settings.Default.Upgrade();
			Settings.Default.UpgradeRequired = false;
			Settings.Default.Save();
		}

		Loaded += LoginWindow_Loaded;
		Closed += OnClosed;
		TopBarWindowViewModel = new TopBarWindowViewModel(this);
	}

	/// <summary>
	/// Marking the preview drag events handled stops anything from being dropped into the box the
	/// handler is attached to.
	/// </summary>
	private void PasswordBox_PreviewDragOver(object sender, DragEventArgs e)
	{
		e.Handled = true;
	}

	private void PasswordBox_PreviewDrop(object sender, DragEventArgs e)
	{
		e.Handled = true;
	}

	/// <summary>
	/// Wherever this CanExecute handler is attached, the clipboard commands report as unavailable.
	/// This disables both the keyboard shortcuts and the menu items bound to those commands. Other
	/// commands pass through untouched.
	/// </summary>
	private void DisableCopyPaste(object sender, CanExecuteRoutedEventArgs e)
	{
		if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut ||
		    e.Command == ApplicationCommands.Paste)
		{
			e.CanExecute = false;
			e.Handled = true;
		}
	}

	#endregion Constructor

	#region Properties

	public TopBarWindowViewModel TopBarWindowViewModel { get; private set; }
	public LoginWindowViewModel ViewModel => (LoginWindowViewModel)DataContext;

	#endregion Properties

	#region Methods

	/// <summary>
	/// Win32 message hook, registered in OnSourceInitialized. On WINDOWPOSCHANGING it enforces
	/// MinWidth and MinHeight in device pixels. Example: with MinWidth 400 and a transform M11 of
	/// 1.5, a proposed cx of 550 is raised to 600, and x is reset to the last recorded x so the
	/// window's left edge stays put.
	/// </summary>
	private static IntPtr DragHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handeled)
	{
		if (msg == (int)WM.WINDOWPOSCHANGING)
		{
			WINDOWPOS pos = Marshal.PtrToStructure<WINDOWPOS>(lParam);
			// When bit 0x0002 of the flags is set, the message passes through unchanged and
			// _prevPos is not updated.
			if ((pos.flags & 0x0002) != 0)
			{
				return IntPtr.Zero;
			}

			var window = (Window)HwndSource.FromHwnd(hwnd).RootVisual;
			if (window == null)
			{
				return IntPtr.Zero;
			}

			bool changedPos = false;
			// MinWidth and MinHeight are in device-independent units, while WINDOWPOS holds device
			// pixels. TransformToDevice scales one to the other, with M11 for the horizontal axis
			// and M22 for the vertical.
			var transform = PresentationSource.FromVisual(window).CompositionTarget.TransformToDevice;
			if (pos.cx < window.MinWidth * transform.M11)
			{
				pos.cx = (int)(window.MinWidth * transform.M11);
				// A zero hwnd means no earlier position has been recorded, so the proposed x is
				// kept.
				if (_prevPos.hwnd != IntPtr.Zero)
				{
					pos.x = _prevPos.x;
				}

				changedPos = true;
			}

			if (pos.cy < window.MinHeight * transform.M22)
			{
				pos.cy = (int)(window.MinHeight * transform.M22);
				changedPos = true;
			}

			// Recorded on every message, including ones that need no change. This gives the next
			// clamp a recent x to fall back on. The field is static and so is shared by all
			// instances of the class.
			_prevPos = pos;
			if (!changedPos)
			{
				return IntPtr.Zero;
			}

			// The corrected structure is written back into the message's lParam buffer, and the
			// message is marked handled. Only messages whose size was actually clamped reach this
			// point.
			Marshal.StructureToPtr(pos, lParam, true);
			handeled = true;
		}

		return IntPtr.Zero;
	}

	/// <summary>
	/// Pushes page type and version strings into the IStarSettings instance resolved from the Unity
	/// container. It is called from both the constructor and Loaded, so the values are refreshed
	/// once the view model is navigated to.
	/// </summary>
	private void InitStarSettings()
	{
		var starSettings = StaticInstances.Container.Resolve<VelnoNia.PresInterfaces.IStarSettings>();
		starSettings.ActualPageType = VelnoNia.PresInterfaces.EActualPageType.Login;
		starSettings.ApplicationVersion = ViewModel.ApplicationVersion;
		starSettings.ProductVersion = ViewModel.ProductVersion;
	}

	private void CloseRequestHandler(object pmSender, EventArgs pmE)
	{
		Close();
	}

	/// <summary>
	/// Selects the whole user name before copying, so the menu item copies the full text whatever
	/// the current selection.
	/// </summary>
	private void CopyFromTextBoxUserName(object pmSender, RoutedEventArgs pmE)
	{
		TbUserName.Select(0, TbUserName.Text.Length);
		TbUserName.Copy();
	}

	private void CutFromTextBoxUserName(object pmSender, RoutedEventArgs pmE)
	{
		TbUserName.Select(0, TbUserName.Text.Length);
		TbUserName.Cut();
	}

	/// <summary>
	/// Builds a Cut/Copy/Paste menu. For a TextBox, each item is wired to whole-text handlers for
	/// TbUserName. For a PasswordBox, each item is disabled. For any other control, the items are
	/// neither wired nor disabled.
	/// </summary>
	private ContextMenu GetContextMenuForTextBoxUserName(Control control)
	{
		ContextMenu lmContextMenu = new();
		MenuItem lmCutMenuitem = new()
		{
			Header = GetHeaderForContextMenu("Cut".GetLocalized()),
			Icon = GeneralHelper.TextBlockSegoe("\uE8C6"),
			InputGestureText = ("CtrlX").GetLocalized()
		};
		if (control is TextBox)
		{
			lmCutMenuitem.Click += CutFromTextBoxUserName;
		}
		else if (control is PasswordBox)
		{
			lmCutMenuitem.IsEnabled = false;
		}

		lmContextMenu.Items.Add(lmCutMenuitem);

		MenuItem lmCopyMenuItem = new()
		{
			Header = GetHeaderForContextMenu("Copy".GetLocalized()),
			Icon = GeneralHelper.TextBlockSegoe("\uE8C8"),
			InputGestureText = ("CtrlC").GetLocalized()
		};

		if (control is TextBox)
		{
			lmCopyMenuItem.Click += CopyFromTextBoxUserName;
		}
		else if (control is PasswordBox)
		{
			lmCopyMenuItem.IsEnabled = false;
		}

		lmContextMenu.Items.Add(lmCopyMenuItem);

		MenuItem lmPasteMenuItem = new()
		{
			Header = GetHeaderForContextMenu("Paste".GetLocalized()),
			Icon = GeneralHelper.TextBlockSegoe("\uE77F"),
			InputGestureText = ("CtrlV").GetLocalized()
		};
		if (control is TextBox)
		{
			lmPasteMenuItem.Click += PasteFromTextBoxUserName;
		}
		else if (control is PasswordBox)
		{
			lmPasteMenuItem.IsEnabled = false;
		}

		lmContextMenu.Items.Add(lmPasteMenuItem);

		return lmContextMenu;
	}

	private TextBlock GetHeaderForContextMenu(string header)
	{
		TextBlock lmHeaderTextBlock = new() { Text = header };
		lmHeaderTextBlock.HorizontalAlignment = HorizontalAlignment.Left;
		return lmHeaderTextBlock;
	}

	/// <summary>
	/// Applies connection options to the window. Later steps can override earlier ones: the
	/// Presenter role disables the user list again, and NoLanravanLogo hides both logos even after
	/// the background colour picked one.
	/// </summary>
	private void CheckConnectionParameter()
	{
		if (ConnectionHelper.NoUserList)
		{
			BtnUserNamesList.IsEnabled = false;
		}

		if (ConnectionHelper.NoApplicationSelection || ConnectionHelper.LoginType != ConnectionHelper.LoginTypes.Normal)
		{
			spApplications.IsEnabled = false;
		}

		// A size from the connection is used only inside the bounds: width 400 to 1499, height 450
		// to 1199. For example, a width of 399 or 1500 leaves the XAML width in place.
		if (ConnectionHelper.WindowWidth > 399 && ConnectionHelper.WindowWidth < 1500)
		{
			Width = ConnectionHelper.WindowWidth;
		}

		if (ConnectionHelper.WindowHeight > 449 && ConnectionHelper.WindowHeight < 1200)
		{
			Height = ConnectionHelper.WindowHeight;
		}

		if (ConnectionHelper.IsMaximized)
		{
			WindowState = WindowState.Maximized;
		}

		if (ConnectionHelper.NoResize)
		{
			ResizeMode = ResizeMode.NoResize;
		}

		// A custom background colour also decides which logo is shown. On a dark colour the white
		// logo is shown and the normal one hidden; on a light colour it is the other way round.
		if (!string.IsNullOrEmpty(ConnectionHelper.IndivBgColor))
		{
			var brushConv = new BrushConverter();
			loginGrid.Background = (Brush)brushConv.ConvertFrom(ConnectionHelper.IndivBgColor);
			mainGrid.Background = (Brush)brushConv.ConvertFrom(ConnectionHelper.IndivBgColor);
			if (IsDarkColor(ConnectionHelper.IndivBgColor))
			{
				imgLanravanLogoWhite.Visibility = Visibility.Visible;
				imgLanravanLogo.Visibility = Visibility.Hidden;
			}
			else
			{
				imgLanravanLogoWhite.Visibility = Visibility.Hidden;
				imgLanravanLogo.Visibility = Visibility.Visible;
			}
		}

		if (!string.IsNullOrEmpty(ConnectionHelper.IndivFgColor))
		{
			var newForeground = (Brush)new BrushConverter().ConvertFrom(ConnectionHelper.IndivFgColor);
			LoginWindowControl.Foreground = newForeground;
			info.Foreground = newForeground;
			tbUriHelper.Foreground = newForeground;
		}
		else
		{
			// With no custom foreground colour, this fixed grey is applied to the same three
			// elements, so they always end up with a known brush.
			var defaultForeground = (Brush)new BrushConverter().ConvertFrom("#6c777c");
			LoginWindowControl.Foreground = defaultForeground;
			info.Foreground = defaultForeground;
			tbUriHelper.Foreground = defaultForeground;
		}

		if (ConnectionHelper.UserRole == ConnectionHelper.UserRoles.Presenter)
		{
			BtnUserNamesList.IsEnabled = false;
			tbConnectionLnk.Visibility = Visibility.Hidden;
		}

		if (ConnectionHelper.NoLanravanLogo)
		{
			imgLanravanLogo.Visibility = Visibility.Hidden;
			imgLanravanLogoWhite.Visibility = Visibility.Hidden;
		}
		else
		{
			// A named logo is looked up under images/logo next to the executable. Without a name,
			// a random file from that folder is chosen.
			if (!string.IsNullOrEmpty(ConnectionHelper.IndivImage))
			{
				var fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images",
					"logo", ConnectionHelper.IndivImage);
				SetLogoImages(fileName);
			}
			else
			{
				RandomLogoImage();
			}
		}

		// A named background is looked up under images/background. Without a name, a random image
		// is chosen, and if none is found the default image is used.
		if (!string.IsNullOrEmpty(ConnectionHelper.IndivBgImage))
		{
			var fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images",
				"background", ConnectionHelper.IndivBgImage);
			SetBackgroundImages(fileName);
		}
		else
		{
			RandomBackgroundImage();
		}
	}

	/// <summary>
	/// Counts background images the same way RandomBackgroundImage filters them. The count excludes
	/// default.png and any path containing '#'. The method returns -1 when the folder is missing,
	/// so ShowDefault's "&lt; 1" test treats a missing folder the same as an empty one.
	/// </summary>
	private int NrBackgroundImages()
	{
		if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "background")))
		{
			var defaultBgImage = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "background", "default.png");
			var directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "background");
            var filteredFileList = Directory.EnumerateFiles(directory, "*.*", SearchOption.AllDirectories)
                .Where(s => (s.ToLower().EndsWith(".png") || s.ToLower().EndsWith(".jpg") || s.ToLower().EndsWith(".jpeg")) && !s.EndsWith("default.png") && !s.Contains("#")).ToList();
            if (filteredFileList != null)
            {
                return filteredFileList.Count;
            }
        }
		return -1;
    }

	/// <summary>
	/// Searches the folder and its subfolders for .png, .jpg or .jpeg files, matching the extension
	/// in any case. Random.Next(count) returns an index from 0 to count-1. With no matches, the
	/// method falls back to default.png, which SetBackgroundImages reports as not found if it is
	/// absent. Pressing F5 calls this again to switch the background.
	/// </summary>
	public void RandomBackgroundImage()
	{
		if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "background")))
		{
			var defaultBgImage = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "background", "default.png");
			var directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "background");
            var filteredFileList = Directory.EnumerateFiles(directory, "*.*", SearchOption.AllDirectories)
                .Where(s => (s.ToLower().EndsWith(".png") || s.ToLower().EndsWith(".jpg") || s.ToLower().EndsWith(".jpeg")) && !s.EndsWith("default.png") && !s.Contains("#")).ToList();
			if (filteredFileList != null)
			{
				if (filteredFileList.Count > 1)
				{
					Random random = new();

					// Generate a random index number
					int randomIndex = random.Next(filteredFileList.Count);
					SetBackgroundImages(filteredFileList[randomIndex]);
				}
				else if (filteredFileList.Count == 1)
				{
					SetBackgroundImages(filteredFileList[0]);
				}
				else if (filteredFileList.Count == 0)
				{
					SetBackgroundImages(defaultBgImage);
				}
			}
		}
	}

	/// <summary>
	/// Uses the same extension and '#' filter as the background search but without excluding
	/// default.png. With no matching files it sets nothing, so the logo keeps the source it already
	/// has.
	/// </summary>
	private void RandomLogoImage()
	{
		if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", "Logo")))
		{
			var directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", "logo");
            var filteredFileList = Directory.EnumerateFiles(directory, "*.*", SearchOption.AllDirectories)
                .Where(s => (s.ToLower().EndsWith(".png") || s.ToLower().EndsWith(".jpg") || s.ToLower().EndsWith(".jpeg")) && !s.Contains("#")).ToList();
			if (filteredFileList != null)
			{
				if (filteredFileList.Count > 1)
				{
					Random random = new();

					// Generate a random index number
					int randomIndex = random.Next(filteredFileList.Count);
					SetLogoImages(filteredFileList[randomIndex]);
				}
				else if (filteredFileList.Count == 1)
				{
					SetLogoImages(filteredFileList[0]);
				}
			}
		}
	}

	/// <summary>
	/// Computes a weighted luminance on a 0–255 scale. Example: #0000FF gives 255 × 0.0722 ≈ 18.4,
	/// which is below 127 and so counts as dark. #FFFFFF gives 255, which is light.
	/// </summary>
	private bool IsDarkColor(string hexIn)
	{
		var convertedColor = System.Drawing.ColorTranslator.FromHtml(hexIn);
		double luminance = convertedColor.R * 0.2126 + convertedColor.G * 0.7152 + convertedColor.B * 0.0722;
		if (luminance < 127)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Reads the native placement, including the normal-position rectangle and the show state, into
	/// the user settings and saves them. OnSourceInitialized restores them on the next start.
	/// </summary>
	private void SaveWindowState()
	{
		IntPtr hwnd = new WindowInteropHelper(this).Handle;
		_ = new WindowInteropHelper(this).Handle;
		GetWindowPlacement(hwnd, out WindowPlacement placemnt);
		Settings.Default.WindowPlacementLogin = placemnt;
		Settings.Default.Save();
	}

	/// <summary>
	/// The view model is navigated to first, and only then is its close request subscribed. Focus
	/// goes to the password box when a user name is already filled in; otherwise it goes to the
	/// user name box. Connection options are applied last.
	/// </summary>
	private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
	{
		ViewModel.OnNavigatedTo(e);

		ViewModel.CloseRequestHandler += CloseRequestHandler;
		InitStarSettings();
		TbUserName.ContextMenu = GetContextMenuForTextBoxUserName(TbUserName);
		if (TbUserName.Text.Length > 0)
		{
			TbUserPwd.Focus();
		}
		else
		{
			TbUserName.Focus();
		}

		CheckConnectionParameter();
	}

	/// <summary>
	/// Shows an image error message in tbImageError. IsImageValid hides it again after the next
	/// image loads successfully.
	/// </summary>
	private void ShowErrorText(string textIn)
	{
		tbImageError.Visibility = Visibility.Visible;
		tbImageError.Text = textIn;
	}

	/// <summary>
	/// Runs once the native window handle exists, which is before Loaded. The hook is attached here
	/// so size clamping starts with the first position change. Any failure while restoring the
	/// placement is swallowed so the window still opens.
	/// </summary>
	protected override void OnSourceInitialized(EventArgs e)
	{
		base.OnSourceInitialized(e);
		try
		{
			((HwndSource)PresentationSource.FromVisual(this)!).AddHook(DragHook);
			WindowPlacement wp = Settings.Default.WindowPlacementLogin;
			wp.length = Marshal.SizeOf(typeof(WindowPlacement));
			wp.flags = 0;
			wp.showCmd = (wp.showCmd == SwShowminimized ? SwShownormal : wp.showCmd);
			IntPtr hwnd = new WindowInteropHelper(this).Handle;
			var width = wp.normalPosition.Right - wp.normalPosition.Left;
			var height = wp.normalPosition.Bottom - wp.normalPosition.Top;
			// A placement whose saved normal rectangle has zero or negative size is skipped. An
			// unset setting, for example, leaves the XAML size and position in place.
			if (width > 0 && height > 0)
			{
				SetWindowPlacement(hwnd, ref wp);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Saves the placement after the base handler runs, so the current position is stored each time
	/// a close is attempted.
	/// </summary>
	protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
	{
		base.OnClosing(e);
		SaveWindowState();
	}

	/// <summary>
	/// Detaches from the view model's close request, the counterpart of the subscription in Loaded.
	/// </summary>
	private void OnClosed(object pmSender, EventArgs pmE)
	{
		ViewModel.OnNavigatedFrom(null);
		ViewModel.CloseRequestHandler -= CloseRequestHandler;
	}


	/// <summary>
	/// Tests that the file can be built into a BitmapImage. On success it hides any earlier image
	/// error and returns true. On an exception it shows a localized message naming the file and
	/// returns false.
	/// </summary>
	private bool IsImageValid(string fileNameIn)
	{
		try
		{
			Image img = new();
			img.Source = new BitmapImage(new Uri(fileNameIn));
			tbImageError.Visibility = Visibility.Hidden;
			return true;
		}
		catch (Exception)
		{
			ShowErrorText(string.Format("Image '{0}' is not valid.".GetLocalized(), Path.GetFileName(fileNameIn)));
		}

		return false;
	}

	/// <summary>
	/// Only for the Admin role: right-clicking the logo opens a file picker in images/logo, and the
	/// chosen file replaces both logo variants.
	/// </summary>
	private void imgLanravanLogo_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
	{
		if (ConnectionHelper.UserRole == ConnectionHelper.UserRoles.Admin)
		{
			System.Windows.Forms.OpenFileDialog openFileDialog1 = new()
			{
				RestoreDirectory = true,
				InitialDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "logo"),
				Filter = "Image Files|*.jpg;*.jpeg;*.png;",
				Title = "PleaseSelectAnImageFile".GetLocalized()
			};
			if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				SetLogoImages(openFileDialog1.FileName);
			}
		}
	}

	/// <summary>
	/// Only for the Admin role: picks a background image. ConnectionHelper.IndivBgImage stores the
	/// file name without its extension, and the people image and intro text are hidden.
	/// </summary>
	private void HomeLogo_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
	{
		if (ConnectionHelper.UserRole == ConnectionHelper.UserRoles.Admin)
		{
			System.Windows.Forms.OpenFileDialog openFileDialog1 = new()
			{
				RestoreDirectory = true,
				InitialDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "background"),
				Filter = "Image Files|*.jpg;*.jpeg;*.png;",
				Title = "PleaseSelectAnImageFile".GetLocalized()
			};
			if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				ConnectionHelper.IndivBgImage = Path.GetFileNameWithoutExtension(openFileDialog1.FileName);
				SetBackgroundImages(openFileDialog1.FileName);
				homePeople.Visibility = Visibility.Hidden;
				tbUnit4Intro.Visibility = Visibility.Hidden;
			}
		}
	}

	#endregion Methods

	#region Event Handler

	/// <summary>
	/// Mirrors the current maximized state into ConnectionHelper.IsMaximized, so the flag follows
	/// changes made with the title bar as well as with F11.
	/// </summary>
	private void LoginWindowControl_StateChanged(object sender, EventArgs e)
	{
		if (WindowState == WindowState.Maximized)
		{
			ConnectionHelper.IsMaximized = true;
		}
		else
		{
			ConnectionHelper.IsMaximized = false;
		}
	}

	private void PasteFromPasswordBox(object pmSender, RoutedEventArgs pmE)
	{
		TbUserPwd.Paste();
	}

	private void PasteFromTextBoxUserName(object pmSender, RoutedEventArgs pmE)
	{
		TbUserName.Paste();
	}

	/// <summary>
	/// Returns silently for an empty name. It reports a localized error for a missing file and does
	/// nothing more for a file that fails IsImageValid. The stretch mode comes from the file name.
	/// Because "uniformtofill" also contains "uniform" and "fill", the longest name is tested
	/// first. Example: "logo_UniformToFill.png" gives UniformToFill, and "logoFill.png" gives Fill.
	/// A name with none of these keeps the current Stretch.
	/// </summary>
	private void SetLogoImages(string fileNameIn)
	{
		if (string.IsNullOrEmpty(fileNameIn))
		{
			return;
		}

		if (File.Exists(fileNameIn))
		{
			if (IsImageValid(fileNameIn))
			{
				if (fileNameIn.ToLower().Contains("UniformToFill".ToLower()))
				{
					imgLanravanLogo.Stretch = imgLanravanLogoWhite.Stretch = Stretch.UniformToFill;
				}
				else if (fileNameIn.ToLower().Contains("Uniform".ToLower()))
				{
					imgLanravanLogo.Stretch = imgLanravanLogoWhite.Stretch = Stretch.Uniform;
				}
				else if (fileNameIn.ToLower().Contains("None".ToLower()))
				{
					imgLanravanLogo.Stretch =
						imgLanravanLogoWhite.Stretch = Stretch.None;
				}
				else if (fileNameIn.ToLower().Contains("Fill".ToLower()))
				{
					imgLanravanLogo.Stretch = imgLanravanLogoWhite.Stretch = Stretch.Fill;
				}

				try
				{
					// A separate BitmapImage is built for each of the two image controls, both
					// from the same file.
					imgLanravanLogo.Source = new BitmapImage(new Uri(fileNameIn));
					imgLanravanLogoWhite.Source = new BitmapImage(new Uri(fileNameIn));
				}
				catch (Exception)
				{
					//ignore image load error
				}
			}
		}
		else
		{
			ShowErrorText(string.Format("LogoImageNotFound0".GetLocalized(), Path.GetFileName(fileNameIn)));
		}
	}

	/// <summary>
	/// Follows the same rules as SetLogoImages: an empty name is ignored, and missing files are
	/// reported. The stretch mode is read from the file name in the same order, longest match
	/// first. The result is applied to the single background image.
	/// </summary>
	private void SetBackgroundImages(string fileNameIn)
	{
		if (string.IsNullOrEmpty(fileNameIn))
		{
			return;
		}

		if (File.Exists(fileNameIn))
		{
			if (IsImageValid(fileNameIn))
			{
				if (fileNameIn.ToLower().Contains("UniformToFill".ToLower()))
				{
					homeImage.Stretch = Stretch.UniformToFill;
				}
				else if (fileNameIn.ToLower().Contains("Uniform".ToLower()))
				{
					homeImage.Stretch = Stretch.Uniform;
				}
				else if (fileNameIn.ToLower().Contains("None".ToLower()))
				{
					homeImage.Stretch = Stretch.None;
				}
				else if (fileNameIn.ToLower().Contains("Fill".ToLower()))
				{
					homeImage.Stretch = Stretch.Fill;
				}

				try
				{
					ImageBrush imageBrush1 = new();
					imageBrush1.ImageSource = new BitmapImage(new Uri(fileNameIn));
					homeImage.Source = imageBrush1.ImageSource;
				}
				catch (Exception)
				{
					//ignore image load error
				}
			}
		}
		else
		{
			ShowErrorText(string.Format("BgLogoImageNotFound0".GetLocalized(), Path.GetFileName(fileNameIn)));
		}
	}

	/// <summary>
	/// Toggles between maximized and normal on F11, and keeps ConnectionHelper.IsMaximized in step.
	/// Nothing happens when resizing is turned off.
	/// </summary>
	private void MaximizeNormal()
	{
		if (!ConnectionHelper.NoResize)
		{
			if (WindowState == WindowState.Maximized)
			{
				WindowState = WindowState.Normal;
				ConnectionHelper.IsMaximized = false;
			}
			else
			{
				WindowState = WindowState.Maximized;
				ConnectionHelper.IsMaximized = true;
			}
		}
	}

	private void CopyUserName()
	{
		var tmpUser = TbUserName.Text;
		if (!string.IsNullOrEmpty(tmpUser))
		{
			// F8 puts the user name into the password box, but only when
			// NetworkHelpers.IsLanravanDomain returns true.
			TbUserPwd.Password = tmpUser;
		}
	}

	/// <summary>
	/// F5 picks a new random background and F11 toggles maximize. F8 calls CopyUserName only when
	/// the domain check passes. KeyUp is used, so each key acts once per release.
	/// </summary>
	private void LoginWindowControl_KeyUp(object sender, KeyEventArgs e)
	{
		if (e.Key == Key.F5)
		{
			RandomBackgroundImage();
		}
		else if (e.Key == Key.F11)
		{
			MaximizeNormal();
		}
		else if (e.Key == Key.F8)
		{
			if (NetworkHelpers.IsLanravanDomain())
			{
				CopyUserName();
			}
		}
	}


	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);


	/// <summary>
	/// Runs its cleanup only once because of rtDisposed. Removing the close-request handler has no
	/// effect if it is already detached, so calling this after OnClosed is harmless.
	/// </summary>
	private void Dispose(bool pmDisposing)
	{
		if (rtDisposed) return;
		if (pmDisposing)
		{
			rtHandle.Dispose();
			if (this.ViewModel != null)
			{
				ViewModel.CloseRequestHandler -= CloseRequestHandler;
			}
		}

		rtDisposed = true;
	}

	/// <summary>
	/// Layout switch, run on every size change. In the normal state, a window narrower than 950 or
	/// shorter than 650 hides the wallpaper, people image and intro, and spans the login column
	/// over two columns. The logo row shrinks only when the height is under 650. Examples: 1000×600
	/// gives the compact layout with a 50 px row; 900×700 gives the compact layout with a 150 px
	/// row. A maximized window always gets the default layout.
	/// </summary>
	private void SetUnsetWallpaper()
	{
		if (WindowState == WindowState.Normal)
		{
			if (Width < 950 || Height < 650)
			{
				homeImage.Visibility = Visibility.Hidden;
				homePeople.Visibility = Visibility.Hidden;
				tbUnit4Intro.Visibility = Visibility.Hidden;
				SetValueColRow(2);
				if (Height < 650)
				{
					MoveLogoImage(true);
				}
				else
				{
					MoveLogoImage(false);
				}
			}
			else
			{
				ShowDefault();
				SetValueColRow(1);
				MoveLogoImage(false);
			}
		}
		else
		{
			ShowDefault();
			SetValueColRow(1);
			MoveLogoImage(false);
		}
	}

	/// <summary>
	/// Marks the right-button press handled so it does not reach the box this handler is attached
	/// to.
	/// </summary>
	private void PasswordBox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
	{
		e.Handled = true;
	}

	/// <summary>
	/// Shows the people image and intro text only when no background image beyond the default is
	/// found, that is when NrBackgroundImages is 0 or -1. Otherwise they are hidden so they do not
	/// cover a chosen wallpaper.
	/// </summary>
	private void ShowDefault()
	{
		homeImage.Visibility = Visibility.Visible;
		if (NrBackgroundImages() < 1)
		{
			homePeople.Visibility = Visibility.Visible;
			tbUnit4Intro.Visibility = Visibility.Visible;
		}
		else
		{
			homePeople.Visibility = Visibility.Hidden;
			tbUnit4Intro.Visibility = Visibility.Hidden;
		}
	}

	private void LoginWindowControl_SizeChanged(object sender, SizeChangedEventArgs e)
	{
		SetUnsetWallpaper();
	}

	/// <summary>
	/// Sets the logo row to 50 px for the compact layout, or 150 px otherwise.
	/// </summary>
	private void MoveLogoImage(bool moveLogo)
	{
		if (moveLogo)
		{
			imageRow.Height = new GridLength(50, GridUnitType.Pixel);
		}
		else
		{
			imageRow.Height = new GridLength(150, GridUnitType.Pixel);
		}
	}

	/// <summary>
	/// The value is set through the attached dependency property, so it must be a boxed int such as
	/// 1 or 2. A value of any other type makes SetValue throw.
	/// </summary>
	private void SetValueColRow(object colIndex)
	{
		gridBorder.SetValue(Grid.ColumnSpanProperty, colIndex);
		imgLanravanLogo.SetValue(Grid.ColumnSpanProperty, colIndex);
		imgLanravanLogoWhite.SetValue(Grid.ColumnSpanProperty, colIndex);
		spCopyright.SetValue(Grid.ColumnSpanProperty, colIndex);
	}

	/// <summary>
	/// Arms a one-time clear of the box when the selected connection has SecurePassword. The next
	/// key press in TbUserPwd_PreviewKeyDown empties the box before the key takes effect.
	/// </summary>
	private void TbUserPwd_GotFocus(object sender, RoutedEventArgs e)
	{
		if (ViewModel.SelectedLoginConnection != null && ViewModel.SelectedLoginConnection.SecurePassword == true)
		{
			shouldResetPassword = true;
		}
	}

	/// <summary>
	/// PasswordBox.Password cannot be data-bound, so each change is pushed into the view model by
	/// hand.
	/// </summary>
	private void TbUserPwd_PasswordChanged(object sender, RoutedEventArgs e)
	{
		ViewModel.Password = TbUserPwd.Password;
	}

	/// <summary>
	/// Clears the box at most once per arming, because the flag is reset right after the clear.
	/// </summary>
	private void TbUserPwd_PreviewKeyDown(object sender, KeyEventArgs e)
	{
		var pwdBox = sender as PasswordBox;

		if (pwdBox != null && shouldResetPassword)
		{
			pwdBox.Clear();
			shouldResetPassword = false;
		}
	}

	/// <summary>
	/// Finds the reveal button by its template part name. If the password box template has no such
	/// part, nothing happens. The button is shown again on every selection change and hidden only
	/// while the selected connection has SecurePassword.
	/// </summary>
	private void cbConnections_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		Button revealButton = TbUserPwd.Template.FindName("PART_RevealButton", TbUserPwd) as Button;

		if (revealButton != null)
		{
			revealButton.Visibility = Visibility.Visible;
			if (ViewModel.SelectedLoginConnection != null && ViewModel.SelectedLoginConnection.SecurePassword == true)
			{
				revealButton.Visibility = Visibility.Hidden;
			}
		}
	}

	#endregion Event Handler
}
