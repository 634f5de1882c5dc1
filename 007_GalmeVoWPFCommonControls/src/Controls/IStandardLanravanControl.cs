using System.Windows;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using VelnoNia.PresInterfaces;

namespace GalmeVo.WPF.CommonControls.Controls
{
    /// <summary>
    /// A control placed on a page for a presentation object: it takes the object's appearance,
    /// releases its references on clean-up and remembers whether printing changed its visibility.
    /// </summary>
    public interface IStandardLanravanControl
    {
        /// <summary>Gets or sets the style.</summary>
        Style Style { get; set; }

        /// <summary>Gets or sets the presentation appearance.</summary>
        PresAppearance PresAppearance { get; set; }

        /// <summary>Gets or sets the presentation object the control shows.</summary>
        PresBaseObj PresBaseObject { get; set; }

        /// <summary>Gets or sets the page object the control belongs to.</summary>
        IStarObj StarObj { get; set; }

        /// <summary>Gets or sets whether printing changed the control's visibility.</summary>
        bool VisibilityChangedDuringPrinting { get; set; }

        /// <summary>Applies the given appearance to the control.</summary>
        void AdjustToPresAppearance(PresAppearance presAppearance);

        /// <summary>Releases the references the control holds.</summary>
        void CleanUp();
    }
}
