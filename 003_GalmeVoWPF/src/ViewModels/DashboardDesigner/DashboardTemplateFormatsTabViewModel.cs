/*
 * Shows the project's appearance templates on the dashboard designer's template-formats tab and
 * lets the user edit the selected template's font, colors, border and text alignment. Templates
 * are read live from the project's PresAppearances, sorted by AppKey, and the first one is
 * selected at start. Each format property reads from SelectedTemplate. Each setter writes straight
 * into that template, raises its own change notification, then applies the template to every
 * dashboard object whose appearance key matches and flags the designer as changed. UpdateCombo
 * re-selects by key after the template list changes and then tells the rest of the designer
 * through the dashboard events.
 */
#nullable disable
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Presentation.MainPage;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia.Appearance;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Unity;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    public class DashboardTemplateFormatsTabViewModel : ADashboardDesignerLockedViewModelBase
    {
        #region fields and properties
        #region fields
        /// <summary>
        /// The dispatcher and dialog service are resolved from the application container in the
        /// constructor rather than passed in as constructor parameters.
        /// </summary>
        private readonly BelveRio.Infrastructure.IDispatcherHelper _dispatcher;
        private readonly BelveRio.Infrastructure.IDialogService _dialogService;
        private readonly DashboardDesignerEvents _dashboardEvents;
        public DashboardDesignerSelectionManager _selectionManager;
        /// <summary>
        /// Backing field for AnyTemplates; true only when the project has at least one appearance.
        /// </summary>
        private bool anyTemplates;
        internal bool disableTemplateCheck;
        private PresAppearance _selectedTemplate;
        #endregion

        public IStarMainPage StarMainPage;
        public DashboardDesignerMenuViewModel _dashboardDesignerMenuViewModel;

        public bool AnyTemplates
        {
            get => anyTemplates;
            set
            {
                // Notifies only on a real change, so repeated refreshes that give the same answer
                // don't re-raise the binding.
                if (anyTemplates != value)
                {
                    anyTemplates = value;
                    OnPropertyChanged(nameof(AnyTemplates));
                }
            }
        }

        public bool AnyTemplateSelected => SelectedTemplate != null;
        /// <summary>
        /// Counts the unsorted collection and gives 0 when the project has no appearance
        /// collection.
        /// </summary>
        public int TemplateFormatsCount => _starMainPage.PresProject.PresAppearances?.Count ?? 0;

        /// <summary>
        /// Null when the project has no appearance collection; otherwise the list is sorted again
        /// on each read, so added or removed templates show up once Templates is re-notified.
        /// </summary>
        public IEnumerable<PresAppearance> Templates => _starMainPage.PresProject.PresAppearances?.OrderBy(x => x.AppKey);
        public bool CanPaste => false;

        public PresAppearance SelectedTemplate
        {
            get => _selectedTemplate;
            set
            {
                Set(ref _selectedTemplate, value);
                // Raised on every assignment, including null, because it depends only on whether a
                // template is set.
                OnPropertyChanged(nameof(AnyTemplateSelected));
                // The eleven format properties are re-announced only for a non-null template, so
                // bound editors reload all of them from the newly chosen appearance.
                if (value != null)
                {
                    OnPropertyChanged(nameof(Bold));
                    OnPropertyChanged(nameof(Italic));
                    OnPropertyChanged(nameof(Underline));
                    OnPropertyChanged(nameof(FontName));
                    OnPropertyChanged(nameof(FontSize));
                    OnPropertyChanged(nameof(Foreground));
                    OnPropertyChanged(nameof(Background));
                    OnPropertyChanged(nameof(BorderColor));
                    OnPropertyChanged(nameof(BorderThickness));
                    OnPropertyChanged(nameof(HorizontalAlignment));
                    OnPropertyChanged(nameof(VarticalAlignment));
                }
            }
        }

        /// <summary>
        /// Format getters fall back to false, an empty string, 0 or null when nothing is selected;
        /// setters use SelectedTemplate directly and need a template to be selected.
        /// </summary>
        public bool Bold
        {
            get
            {
                if (SelectedTemplate == null)
                {
                    return false;
                }

                return _selectedTemplate.FontData.Bold;
            }
            set
            {
                // Writes into the PresAppearance instance held in the project, so the edit is part
                // of the template itself before matching objects are refreshed.
                SelectedTemplate.FontData.Bold = value;
                OnPropertyChanged(nameof(Bold));
                UpdateAppearanceOfObjectsUsingTemplate();
            }
        }

        public bool Italic
        {
            get => SelectedTemplate?.FontData.Italic == true;
            set
            {
                SelectedTemplate.FontData.Italic = value;
                OnPropertyChanged(nameof(Italic));
                UpdateAppearanceOfObjectsUsingTemplate();
            }
        }

        public bool Underline
        {
            get
            {
                if (SelectedTemplate == null)
                {
                    return false;
                }

                return _selectedTemplate.FontData.Underline;
            }
            set
            {
                SelectedTemplate.FontData.Underline = value;
                OnPropertyChanged(nameof(Underline));
                UpdateAppearanceOfObjectsUsingTemplate();
            }
        }

        public string FontName
        {
            get => SelectedTemplate != null ? _selectedTemplate.FontData.Name : string.Empty;
            set
            {
                SelectedTemplate.FontData.Name = value;
                OnPropertyChanged(nameof(FontName));
                UpdateAppearanceOfObjectsUsingTemplate();
            }
        }

        public float FontSize
        {
            // Without a selection the size reads as 0.
            get => SelectedTemplate?.FontData.SizeInPoints ?? 0;
            set
            {
                SelectedTemplate.FontData.SizeInPoints = value;
                OnPropertyChanged(nameof(FontSize));
                UpdateAppearanceOfObjectsUsingTemplate();
            }
        }

        public ArgbColor Foreground
        {
            get => SelectedTemplate?.ForeColor;
            set
            {
                SelectedTemplate.ForeColor = value;
                OnPropertyChanged(nameof(Foreground));
                UpdateAppearanceOfObjectsUsingTemplate();
            }
        }

        public ArgbColor Background
        {
            get => SelectedTemplate?.BackColor;
            set
            {
                SelectedTemplate.BackColor = value;
                OnPropertyChanged(nameof(Background));
                UpdateAppearanceOfObjectsUsingTemplate();
            }
        }

        public ArgbColor BorderColor
        {
            get => SelectedTemplate?.BorderColor;
            set
            {
                SelectedTemplate.BorderColor = value;
                OnPropertyChanged(nameof(BorderColor));
                UpdateAppearanceOfObjectsUsingTemplate();
            }
        }

        public int BorderThickness
        {
            get => SelectedTemplate?.BorderThickness ?? 0;
            set
            {
                SelectedTemplate.BorderThickness = value;
                OnPropertyChanged(nameof(BorderThickness));
                UpdateAppearanceOfObjectsUsingTemplate();
            }
        }

        public PresAppearance.HAlign HorizontalAlignment
        {
            // Without a selection the enum's zero value is returned.
            get => SelectedTemplate?.TextHAlign ?? 0;
            set
            {
                SelectedTemplate.TextHAlign = value;
                OnPropertyChanged(nameof(HorizontalAlignment));
                UpdateAppearanceOfObjectsUsingTemplate();
            }
        }

        public PresAppearance.VAlign VarticalAlignment
        {
            get => SelectedTemplate?.TextVAlign ?? 0;
            set
            {
                SelectedTemplate.TextVAlign = value;
                OnPropertyChanged(nameof(VarticalAlignment));
                UpdateAppearanceOfObjectsUsingTemplate();
            }
        }
        #endregion

        public DashboardTemplateFormatsTabViewModel(IStarSettings starSettings, IStarMainPage starMainPage, DashboardDesignerEvents dashboardEvents, DashboardDesignerSelectionManager selectionManager, DashboardDesignerMenuViewModel dashboardDesignerMenuViewModel) : base(starSettings, starMainPage)
        {
            _dispatcher = WPF.Wiring.WpfContainerManager.Container.Resolve<BelveRio.Infrastructure.IDispatcherHelper>();
            _dialogService = WPF.Wiring.WpfContainerManager.Container.Resolve<BelveRio.Infrastructure.IDialogService>();
            _dashboardEvents = dashboardEvents;
            _dashboardDesignerMenuViewModel = dashboardDesignerMenuViewModel;
            _selectionManager = selectionManager;
            // Selection and AnyTemplates both come from the same appearance collection; if it is
            // empty or missing, SelectedTemplate stays null and AnyTemplates is false.
            SelectedTemplate = Templates?.FirstOrDefault();
            StarMainPage = starMainPage;
            AnyTemplates = _starMainPage.PresProject.PresAppearances?.Count > 0;
        }

        public void UpdateCombo(string appKey)
        {
            // Clearing first raises AnyTemplateSelected for the empty state before the new choice
            // is applied.
            SelectedTemplate = null;
            disableTemplateCheck = true;
            disableTemplateCheck = false;
            // A null key selects the first template by AppKey; a key that matches no template
            // leaves the selection null.
            if (appKey != null)
            {
                SelectedTemplate = Templates.FirstOrDefault(x => x.AppKey == appKey);
            }
            else
            {
                var firstTemplate = Templates.FirstOrDefault();
                SelectedTemplate = firstTemplate;
            }

            AnyTemplates = _starMainPage.PresProject.PresAppearances?.Count > 0;

            OnPropertyChanged(nameof(UpdateCombo));
            OnPropertyChanged(nameof(Templates));
            OnPropertyChanged(nameof(TemplateFormatsCount));
            // Raised last, after selection, list, count and AnyTemplates are already refreshed
            // here.
            _dashboardEvents.InvokeTemplatesChanged();
        }

        private void UpdateAppearanceOfObjectsUsingTemplate()
        {
            // Treats the concrete StarMainPage as a sequence of pages, each a sequence of objects,
            // and keeps the objects whose PresAppearanceKey equals the selected template's AppKey.
            // Each matching StarObj gets the template object assigned and its visuals refreshed
            // through DashboardDesignerHelper; matches of any other type are skipped.
            foreach (var obj in ((WPF.Presentation.MainPage.StarMainPage)_starMainPage).SelectMany(page => page.Where(x => x.PresObj.PresAppearanceKey == SelectedTemplate.AppKey)))
            {
                if (obj is WPF.Presentation.MainPage.StarObj starObj)
                {
                    starObj.PresObj.PresAppearance = SelectedTemplate;
                    DashboardDesignerHelper.UpdateSelectedObjectAppearance(starObj);
                }
            }

            // Set even when no object matched, since the template itself was edited.
            DashboardDesignerHelper.Changed = true;
        }
    }
}
