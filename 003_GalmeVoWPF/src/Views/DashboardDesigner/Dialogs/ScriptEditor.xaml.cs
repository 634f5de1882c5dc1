/*
 * A user control that hosts a VB script editor and lists compile errors in a grid. The constructor
 * creates one project assembly and registers it with the editor's VB language. A background worker
 * fills that assembly's reference list from three sources: the main page's compiled assembly,
 * framework reference assemblies and assemblies in the application folder. When the control loads,
 * it notifies its view model. Double-tapping an error moves the caret to that error's line and
 * shows the error's details in a dialog.
 */
namespace GalmeVo.WPF.Views.DashboardDesigner.Dialogs;

using ActiproSoftware.Text;
using ActiproSoftware.Text.Languages.DotNet.Reflection;
using ActiproSoftware.Text.Languages.VB.Implementation;
using GalmeVo.WPF.ViewModels;
using GalmeVo.WPF.ViewModels.DashboardDesigner;
using GalmeVo.WPF.Wiring;
using BelveRio.Infrastructure;
using VelnoNia;
using CalvoVia.Project;

using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Syncfusion.UI.Xaml.Grid;

using Unity;

using ComboBox = System.Windows.Controls.ComboBox;
using System.ComponentModel;

public partial class ScriptEditor : UserControl, IScripEditorView
{
    #region Fields
    /// <summary>
    /// Paths are built by plain string concatenation, so this folder must keep its trailing
    /// backslash.
    /// </summary>
    private const string _dotNetRootFolderx86 = @"C:\Program Files (x86)\Reference Assemblies\Microsoft\Framework\.NETFramework\v4.8\";

    /// <summary>
    /// The same instance is registered with the editor's language in the constructor and filled
    /// with references on the worker thread.
    /// </summary>
    private IProjectAssembly _scriptAssemblies;

    private string[] _dotNetAssembliesPaths =
    {
        _dotNetRootFolderx86 + "System.dll",
        _dotNetRootFolderx86 + "System.Core.dll",
        _dotNetRootFolderx86 + "System.Data.dll",
        _dotNetRootFolderx86 + "System.Data.DataSetExtensions.dll",
        _dotNetRootFolderx86 + "System.Drawing.dll",
        _dotNetRootFolderx86 + "System.Xml.Serialization.dll",
        _dotNetRootFolderx86 + "System.Xml.dll",
        _dotNetRootFolderx86 + "System.Windows.dll",
        _dotNetRootFolderx86 + "System.Windows.Forms.dll",
        _dotNetRootFolderx86 + "PresentationCore.dll",
        _dotNetRootFolderx86 + "WindowsBase.dll",
        _dotNetRootFolderx86 + "PresentationFramework.dll",
        _dotNetRootFolderx86 + "System.Xaml.dll",
        _dotNetRootFolderx86 + @"Facades\netstandard.dll",
    };

    /// <summary>
    /// These are file names only; each is prefixed with the application base directory when loaded.
    /// </summary>
    private string[] _starlightAssembliesNames =
    {
        "TalveTroPresentationBase.dll",
        "GalmeVo.WPF.Common.dll",
        "GalmeVo.WPF.CommonControls.dll",
        "GalmeVo.WPF.CommonModels.dll",
        "GalmeVo.WPF.Presentation.dll",
        "GalmeVo.WPF.StaticHelpers.dll",
        "GalmeVo.WPF.SyncfusionControls.dll",
        "SolriNia.WPF.dll",
        "BelveRio.dll",
        "VelnoNia.dll",
        "PrinoVia.dll",
        "System.Data.SqlClient.dll"
    };

    #endregion

    #region C'tor
    public ScriptEditor()
    {
        this.InitializeComponent();
        // This must be created before the worker starts and before the language registers it,
        // because both use this field.
        _scriptAssemblies = new VBProjectAssembly("SampleBrowser");

        this.Loaded += (object sender, RoutedEventArgs args) =>
        {
            // The view model is notified only when the DataContext is a ScriptEditorViewModel and
            // its callback is set.
            if ( (this.DataContext as ScriptEditorViewModel) is ScriptEditorViewModel vm )
                vm.InvokeControlLoaded?.Invoke();
        };

        // DoWork runs on a thread-pool thread, so the constructor returns without waiting for the
        // assemblies to load.
        var worker = new BackgroundWorker();
        worker.DoWork += this.DotNetProjectAssemblyReferenceLoader;
        worker.RunWorkerAsync();

        // The language holds the same project assembly object, so references the worker adds later
        // go into the assembly the editor uses.
        VBSyntaxLanguage scriptLanguage = new VBSyntaxLanguage();
        scriptLanguage.RegisterProjectAssembly(_scriptAssemblies);
        this.codeEditor.Document.Language = scriptLanguage;
    }

    private void DotNetProjectAssemblyReferenceLoader(object? sender, DoWorkEventArgs e)
    {
        this.AddCommonDotNetSystemAssemblyReferences(this._scriptAssemblies);
    }

    #endregion

    private void AddCommonDotNetSystemAssemblyReferences(
        IProjectAssembly projectAssembly)
    {
        if (projectAssembly == null)
        {
            throw new ArgumentNullException(nameof(projectAssembly));
        }

        // This reference is skipped when no IStarMainPage resolves or it has no compiled assembly.
        var starMainPage = WpfContainerManager.Container.Resolve<IStarMainPage>();

        if ( starMainPage?.CompiledAssembly != null )
            projectAssembly.AssemblyReferences.Add(starMainPage.CompiledAssembly);

        // Assembly.LoadFrom throws on a missing or invalid file, which stops the loop and leaves
        // only the earlier references added.
        foreach (string path in this._dotNetAssembliesPaths)
            projectAssembly.AssemblyReferences.Add(Assembly.LoadFrom(path));

        // Concatenation relies on BaseDirectory ending with a directory separator.
        var root = AppDomain.CurrentDomain.BaseDirectory;
        foreach (string fileName in this._starlightAssembliesNames)
        {
            var fullPath = root + fileName;
            projectAssembly.AssemblyReferences.Add(Assembly.LoadFrom(fullPath));
        }
    }

    private void ErrorDataGrid_OnLoadedDataGrid_OnLoaded(object sender, RoutedEventArgs e)
    {
    }

    private void ErrorDataGrid_OnCellDoubleTapped(object? sender, GridCellDoubleTappedEventArgs e)
    {
        if (DataContext is ScriptEditorViewModel viewModel)
        {
            // The grid supplies the record behind the tapped row, which follows sorting and
            // filtering; the header row has no record.
            var item = e.Record;

            if (item != null)
            {
                if (item is StarCompileError obj)
                {
                    var dialogService = WpfContainerManager.Container.Resolve<IDialogService>();
                    var lineToGo = obj.Line;
                    lineToGo--;

                    if (lineToGo >= 0)
                    {
                        this.codeEditor.ActiveView.Selection.CaretPosition = new TextPosition(lineToGo, 0);
                        this.codeEditor.Focus();
                    }

                    // The returned task is discarded, so the handler returns without waiting for
                    // the dialog to close.
                    _ = dialogService.ShowDialogWithResultAsync(new DialogPar()
                    {
                        Content = $"Line: {obj.Line}\nColumn: {obj.Col}\n\n{obj.Message}",
                        DialogType = DialogType.ShowDialog,
                        DialogIcon = DialogIcon.Information,
                        CanResize = false,
                        CanMaximize = false
                    }).ConfigureAwait(true);
                }
            }

        }
    }

}
