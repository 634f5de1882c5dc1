/*
 * Code-behind that only loads the ExtensionType XAML layout through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using GalmeVo.WPF.CommonControls.Controls.Common;
using BelveRio.MVVM;
using CalvoVia.MetaInfos;

namespace GalmeVo.WPF.CommonControls.Controls.ExtensionsDesigner;

/// <summary>
///     Interaction logic for ExtensionType.xaml
/// </summary>
public partial class ExtensionType
{
    public ExtensionType()
    {
        InitializeComponent();
    }
}
