using CalvoVia.Themes;

namespace SolriNia.WPF.ViewModels;

/// <summary>
/// ViewModel документа
/// </summary>
public class DocumnetViewModel
{
    /// <summary>
    /// Тип элемента темы документа
    /// </summary>
    public ELanravanThemeItemType ThemeType { get; set; }
}
