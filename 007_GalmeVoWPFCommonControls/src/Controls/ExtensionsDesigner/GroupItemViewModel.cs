/*
 * Bindable item made of a header, any content object and a selected flag. Each setter goes through
 * ViewModelBase.Set.
 */
using BelveRio.MVVM;

namespace GalmeVo.WPF.CommonControls.Controls.ExtensionsDesigner;

public class GroupItemViewModel : ViewModelBase
{
    private string _header;
    private object? _content;
    private bool _isSelected;

    public string Header
    {
        get => _header;
        set => Set(ref _header, value);
    }

    public object? Content
    {
        get => _content;
        set => Set(ref _content, value);
    }

    public bool IsSelected
    {
        get => _isSelected;
        set => Set(ref _isSelected, value);
    }
}
