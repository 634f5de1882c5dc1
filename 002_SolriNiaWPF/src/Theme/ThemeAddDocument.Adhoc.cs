using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using BelveRio.Infrastructure;
using CalvoVia.MetaInfos;
using CalvoVia.Themes;
using GalmeVo.WPF.Presentation.MainPage;
using PrinoVia;
using PrinoVia.Helpers;
using TalveTroLanguage;
using Unity;
using VelnoNia;

namespace SolriNia.WPF.Theme
{
    /// <summary>
    /// The form the themes panel's new ad hoc document takes the dialog in: its choices under the names
    /// ThemesPanel.NewAddDocument reads.
    /// </summary>
    public partial class ThemeAddDocument
    {
        /// <summary>
        /// The new item starts with the captions and description of lanravanTheme; the dialog fills its
        /// choices from the main page's metadata when it is shown.
        /// </summary>
        public ThemeAddDocument(LanravanTheme lanravanTheme, IWcfConnector wcfConnector, IDialogService dialogService)
            : this(wcfConnector as WcfConnector)
        {
            _dialogService = dialogService;
            captionTranslations = new List<string>(lanravanTheme.CaptionList);
            description = lanravanTheme.Description;
            cmbCube.SelectedValuePath = nameof(StarCubeWrapper.StarCube);
            cmbColDimension.SelectedValuePath = cmbRowDimension.SelectedValuePath = nameof(StarCubeColRowViewWrapper.StarDim);
            cbLanguage.ItemsSource = _starSettings.LoginLanguages;
            cbLanguage.SelectedIndex = Math.Min(_wcfConnector.ExtendedUserInfos.UserInfos.UserLanguageIndex, _starSettings.LoginLanguages.Count - 1);
            Loaded += ThemeAddDocument_Loaded;
        }

        private async void ThemeAddDocument_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= ThemeAddDocument_Loaded;
            await SetDataAsync(WcfStaticInstances.Container.Resolve<IStarMainPage>() as StarMainPage).ConfigureAwait(true);
        }

        /// <summary>
        /// The themes the theme box offers (the themes panel's list); without them the server's.
        /// </summary>
        public List<LanravanTheme> LanravanThemes { get; set; }

        public Func<bool> validate4Ok => validate4OK;

        public ComboBox CbServerItem => cmbCube;

        public ComboBox CbColumn => cmbColDimension;

        public ComboBox CbRow => cmbRowDimension;

        /// <summary>
        /// The login languages, the user's own chosen: the language the new item's caption is given in.
        /// </summary>
        public ComboBox CbLanguage => cbLanguage;

        /// <summary>
        /// The names are the name box and its language captions (BtnEditLanguage).
        /// </summary>
        public ThemeAddDocument CtlNames => this;

        /// <summary>
        /// Each login language with the name given in it; the name box writes the first.
        /// </summary>
        public ObservableCollection<LanguageCaptionsModel> LanguageCaptions
        {
            get
            {
                var captions = new ObservableCollection<LanguageCaptionsModel>();
                for (int i = 0; i < _starSettings.LoginLanguages.Count; i++)
                {
                    string language = _starSettings.LoginLanguages[i];
                    captions.Add(new LanguageCaptionsModel(language, language, i < captionTranslations.Count ? captionTranslations[i] : string.Empty));
                }
                return captions;
            }
        }

        public bool HasAdditionalDims => AdditionalDims().Count > 0;

        /// <summary>
        /// The chosen cube with the dimensions it has besides the chosen column and row dimensions.
        /// </summary>
        public Task<StarCube> CubeMetaData => Task.FromResult(new StarCube { Caption = selCube.Caption, CubeId = selCube.CubeId, Dims = AdditionalDims() });

        private StarDims AdditionalDims()
        {
            var dims = new StarDims();
            foreach (DimId dimId in selCube.DimIds)
            {
                if (!dimId.EqualsWoView(selColDim.DimId) && !dimId.EqualsWoView(selRowDim.DimId))
                {
                    StarDim dim = starMainPage.MetaData.Dims.GetDimByDimId(dimId);
                    if (dim != null)
                    {
                        dims.Add(dim);
                    }
                }
            }
            return dims;
        }
    }
}
