/*
 * Pairs a single document view control with its IStarObj, an IsActual flag and the theme item the
 * document was built from.
 */
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Themes;

namespace GalmeVo.WPF.CommonModels;
public class SingleDocPanelAndStarObj : ISingleDocPanelAndStarObj
{
    public IDocumentViewControl DocPanelSingle
    {
        get;
        set;
    }

    public IStarObj SingleStarObj
    {
        get;
        set;
    }

    /// <summary>
    /// The pair starts as not actual until a caller sets IsActual.
    /// </summary>
    private bool isActual = false;
    public bool IsActual
    {
        get => this.isActual;
        set => this.isActual = value;
    }

    /// <summary>
    /// The catalogue item the document was built from.
    /// </summary>
    public LanravanThemeItem LanravanThemeItem { get; set; }
}
