/*
 * Collects static helpers for the presentation layer: image pack URIs, log text, visual tree
 * search and the dialogs that report server errors. Every dialog goes through the DialogService
 * property, which resolves IDialogService from the shared container on first use and caches it.
 * PresentationInstances.SetContainer must therefore run before any dialog helper. The error
 * helpers build localized or assembled messages and start the dialog without awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Microsoft.Web.WebView2.Wpf;
using GalmeVo.WPF.CommonControls.Helpers;
using GalmeVo.WPF.Localization;
using CalvoVia.Controls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using CalvoVia.Project;
using IDialogService = BelveRio.Infrastructure.IDialogService;
using CalvoVia.AllPower;
using Unity;

namespace GalmeVo.WPF.Presentation.Helpers;

public static class PresHelper
{
    private static IDialogService _dialogService;

    /// <summary>
    ///   Gibt den Pfad einer Bildresource zurück
    /// </summary>
    /// <param name = "name">Der Name der Bildresource</param>
    /// <returns>Der Pfad der Bildresource (URL)</returns>
    public static string GetPathToImage(string name = "dummy")
    {
        // Builds a WPF pack URI into the Images folder of the GalmeVo.WPF.CommonControls assembly;
        // for name "logo" it ends in component/Images/logo.png.
        return  "pack://application:,,,/GalmeVo.WPF.CommonControls;component/Images/" + name + ".png";
    }



    /// <summary>
    ///   Liefert die Font-Informationen eines Objekts als Text.
    /// </summary>
    /// <param name = "obj">BasisObjekt</param>
    public static string WriteFontOfObjectinfo(PresBaseObj obj, System.Windows.Controls.Control control,
        [System.Runtime.CompilerServices.CallerLineNumber]
        int lineNumber = 0)
    {
        return  $"{DateTime.UtcNow.ToShortTimeString()}----------" +
           $"199 [{obj.Name} {obj.PageName}  {obj.PresAppearance.Font.SizeInPoints} control:{control.FontSize}]";
    }

    public static void WriteToDebug(PresBaseObj obj,
        [System.Runtime.CompilerServices.CallerLineNumber]
        int lineNumber = 0, [System.Runtime.CompilerServices.CallerMemberName]
        string name = "")
    {
    }

    public static void WriteToDebug(PresBaseObj presObj, Exception ex,
        [System.Runtime.CompilerServices.CallerLineNumber]
        int lineNumber = 0, [System.Runtime.CompilerServices.CallerMemberName]
        string name = "")
    {
        // ex may be null because each of its fields is read with the null-conditional operator,
        // but presObj must not be null, since its runtime type is written.
        Logger.Log(
            @$"{DateTime.UtcNow.ToShortTimeString()}-----------Line number: [{lineNumber}]- Member name: [{name}] - Type: [{presObj.GetType()}]---------" +
            $"\n#Message:\t{ex?.Message} \n\n#StackTrace:\t{ex?.StackTrace}\n\n#Source:\t{ex?.Source}");
    }
    public static void WriteToDebug
    ([System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0,
    [System.Runtime.CompilerServices.CallerMemberName] string name = "")
    {
    }

    public static void WriteToDebug(object val, [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0,
        [System.Runtime.CompilerServices.CallerMemberName] string name = "")
    {
    }

    public static void WriteToDebug(Exception ex, [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0,
        [System.Runtime.CompilerServices.CallerMemberName] string name = "")
    {
        // Same log layout without the object type; caller line and member name come from the call
        // site through the caller-info attributes.
        Logger.Log(
            @$"{DateTime.UtcNow.ToShortTimeString()}-----------Line number: [{lineNumber}]- Member name: [{name}]---------" +
            $"\n#Message:\t{ex?.Message} \n\n#StackTrace:\t{ex?.StackTrace}\n\n#Source:\t{ex?.Source}");


    }

    /// <summary>
    /// Starts at child's parent, so child itself is never returned, and returns the first ancestor
    /// of type T, or null once the root is passed without a match.
    /// </summary>
    public static T FindParent<T>(this DependencyObject child)
        where T : DependencyObject
    {
        while (true)
        {
            var parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) return null;
            var parent = parentObject as T;
            if (parent != null)
                return parent;
            child = parentObject;
        }
    }

    public static void NotYetImplemented(string message)
    {
        DialogService.ShowInfoDialogAsync(message, @"OK", @"LANRAVAN.starlight+", width: 500, height: 300, false);
    }

    public static IDialogService DialogService
    {
        get
        {
            // Resolved lazily and cached in the static field, so the container must be set before
            // the first dialog; later calls reuse this instance.
            _dialogService ??= PresentationInstances.Container.Resolve<IDialogService>();
            return _dialogService;
        }
    }

    /// <summary>
    ///  Returns the result if there are errors. If you receive a true result, then there are errors and the application must be terminated.
    /// </summary>
    /// <param name="serverdata"></param>
    /// <returns></returns>
    public static bool ShowErrorNewDocument(ServerData serverdata)
    {
        // Only the two server results below return true; any other ServerResult shows no dialog
        // and returns false.
        var retVal = false;
        // Datendokument vorhanden
        if (serverdata.ServerResult == EServerResult.NewDocMasterDocAlreadyExists)
        {
            retVal = true;
            // The message depends on which names are filled: no first name gives
            // DocumentAlreadyExists0, a first name only gives DocumentAlreadyExists1, and both
            // names give DocumentAlreadyExists with two placeholders.
            if (string.IsNullOrEmpty(serverdata.StringResult))
            {
                serverdata.StringResult = "";
                string text = ResourceExtensions.GetLocalized("DocumentAlreadyExists0");
                DialogService.ShowInfoDialogAsync(text, @"OK", @"LANRAVAN.starlight+", width: 500, height: 300, false);


            }
            else if (string.IsNullOrEmpty(serverdata.StringResult2))
            {
                serverdata.StringResult2 = "";
                var str = string.Format(ResourceExtensions.GetLocalized("DocumentAlreadyExists1"), serverdata.StringResult);
                DialogService.ShowInfoDialogAsync(str, @"OK", @"LANRAVAN.starlight+", width: 500, height: 300, false);
            }
            else
            {
                var str = string.Format(ResourceExtensions.GetLocalized("DocumentAlreadyExists"), serverdata.StringResult,
                    serverdata.StringResult2);
                DialogService.ShowInfoDialogAsync(str, @"OK", @"LANRAVAN.starlight+", width: 500, height: 300, false);
            }
        }
        // Schreibensthema erst dann
        else if (serverdata.ServerResult == EServerResult.WriteDocumentInThisThemeNotAllowed)
        {
            // Turns a null StringResult into an empty string on the passed object before
            // formatting.
            if (string.IsNullOrEmpty(serverdata.StringResult)) serverdata.StringResult = "";
            retVal = true;
            var str = string.Format(ResourceExtensions.GetLocalized("WriteDocumentInThisThemeNotAllowed"),serverdata.StringResult);
            DialogService.ShowInfoDialogAsync(str, @"OK", @"LANRAVAN.starlight+", width: 500, height: 300, false);
        }

        return retVal;
    }

    public static void ShowErrorsFromServer(string[] errorList)
    {
        var msg = string.Empty;
        var index = 1;
        foreach (var err in errorList)
        {
            // Entries with more than two colon-separated parts keep only the parts from the third
            // on, one per line, and each such line raises index to grow the dialog. For "E:12:Disk
            // full:retry", "Disk full" and "retry" are added, index goes from 1 to 3, and the
            // height is 260.
            var errArray = err.Split(':');
            if (errArray.Length > 2)
            {
                for (var i = 2; i < errArray.Length; i++)
                {
                    msg += $"{errArray[i]}\n";
                    index++;
                }
            }
            else
            {
                // Entries with at most two parts are shown whole and do not raise index.
                msg += err.ToString() + "\n";
            }

        }

        DialogService.ShowDialogWithResultAsync(new DialogPar
        {
            
            Content = msg,
            DialogType = DialogType.OK,
            DialogIcon = DialogIcon.Warning,
            CanDownSize = false,
            Width = 500,
            Height = 200 +index * 20
        });
    }

    public static Dictionary<string, bool> LoadedPages = new Dictionary<string, bool>();
}
