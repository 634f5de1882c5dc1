/*
 * Holds the general settings as one protobuf-net contract, with each property bound to a fixed
 * field number. The settings cover template IDs, login and caching switches, tile and PDF styling,
 * appearance lists, dashboard defaults and SMTP values. Clone builds a new instance by hand: it
 * copies value and string fields directly and rebuilds most collections and appearance objects, so
 * nested objects of the copy can be replaced without touching the source. Null lists in the source
 * come back as empty lists, and null appearances come back as fresh PresAppearance objects, so
 * code reading a clone can iterate or dereference them without null checks. ExternalConnectionList
 * and PdfTitleImage instead keep null as null. The two Add methods grow the appearance lists in
 * place and flag each added appearance as global.
 */
using System;
using System.Collections.Generic;

using CalvoVia.Appearance;
using CalvoVia.AllPower;
using CalvoVia.Project;

namespace CalvoVia.MetaInfos
{
    /// <summary>
    /// protobuf-net writes only the members marked with ProtoMemberAttribute, so ActLoggedInUserId
    /// is never part of the serialized form.
    /// </summary>
    [ProtoBuf.ProtoContractAttribute()]
    public class StarGenSettings
    {
        /// <summary>
        /// Copies the source member by member. AvailableFontNames, EnableUpdateCheck and
        /// ActLoggedInUserId are not assigned here, so the result keeps their defaults (null, false
        /// and null). A property added to the class must also be added to this method to survive a
        /// Clone.
        /// </summary>
        public CalvoVia.MetaInfos.StarGenSettings Clone()
        {
            CalvoVia.MetaInfos.StarGenSettings retval = new StarGenSettings();
            // The list is created even when the source list is null, so a clone never has a null
            // FixedElementColors.
            retval.FixedElementColors = new List<FixedElementColor>();
            if (this.FixedElementColors != null)
            {
                foreach (CalvoVia.Project.FixedElementColor element in this.FixedElementColors)
                {
                    // Each entry is a new FixedElementColor. Only Dimension, Element, FixedColor
                    // and ViewId are carried over from the source entry.
                    CalvoVia.Project.FixedElementColor el = new CalvoVia.Project.FixedElementColor();
                    el.Dimension = element.Dimension;
                    el.Element = element.Element;
                    el.FixedColor = element.FixedColor;
                    el.ViewId = element.ViewId;
                    retval.FixedElementColors.Add(el);
                }
            }

            retval.GraphTemplateId = this.GraphTemplateId;
            retval.MapTemplateId = this.MapTemplateId;
            retval.TableTemplateId = this.TableTemplateId;
            retval.TachoTemplateId = this.TachoTemplateId;
            retval.XlreportPath = this.XlreportPath;
            retval.ShowGeneralLoginMessage = this.ShowGeneralLoginMessage;
            retval.GeneralLoginMessage = this.GeneralLoginMessage;
            retval.SetActualPeriodsYear = this.SetActualPeriodsYear;
            retval.SetActualPeriodsMonth = this.SetActualPeriodsMonth;
            retval.HideActualElements = this.HideActualElements;
            retval.HideLocalCurrencies = this.HideLocalCurrencies;
            retval.SetActualPeriodsMonthMinus1 = this.SetActualPeriodsMonthMinus1;
            retval.UseGUID = this.UseGUID;
            retval.GUID = this.GUID;
            retval.ResolveAbstractMembers = this.ResolveAbstractMembers;
            retval.DashboardCollaboration = this.DashboardCollaboration;
            retval.DashboardCollaborationUserId = this.DashboardCollaborationUserId;
            retval.EnableDataCache = this.EnableDataCache;
            retval.EnableDocCache = this.EnableDocCache;
            retval.HidePageNumbers = this.HidePageNumbers;
            retval.SuppressSmallValues = this.SuppressSmallValues;
            retval.SmallValues = this.SmallValues;
            retval.UseSLPlusProtocol = this.UseSLPlusProtocol;
            retval.StartXylonaWithSheetInParameter = this.StartXylonaWithSheetInParameter;
            retval.ShowUserInformation = this.ShowUserInformation;
            retval.XylonaPath = this.XylonaPath;
            // A null XylonaExportSettings becomes a default PresXylonaExportExt instead of null.
            // Otherwise, the depth of the copy is decided by that type's own Clone.
            retval.XylonaExportSettings = this.XylonaExportSettings != null ? this.XylonaExportSettings.Clone() : new PresXylonaExportExt();
            retval.TrafficLightsList = new List<TrafficLights>();
            if (this.TrafficLightsList != null)
            {
                foreach (TrafficLights tli in this.TrafficLightsList)
                {
                    // Each traffic light is rebuilt with only its Name. No other member of a
                    // TrafficLights entry reaches the clone.
                    TrafficLights litem = new TrafficLights();
                    litem.Name = tli.Name;
                    retval.TrafficLightsList.Add(litem);
                }
            }
            retval.MapColorRangesList = new List<MapColorRange>();
            if (this.MapColorRangesList != null)
            {
                foreach (MapColorRange mpr in this.MapColorRangesList)
                {
                    MapColorRange m = new MapColorRange();
                    // The entry that ends up in the list is the object returned by the range's own
                    // Clone.
                    m = mpr.Clone();
                    retval.MapColorRangesList.Add(m);
                }
            }
            
            retval.FastBitmapSeriesThreshold = this.FastBitmapSeriesThreshold;
            retval.HomepageBackgroundColor = this.HomepageBackgroundColor;
            retval.ProjectTileBackgroundColor = this.ProjectTileBackgroundColor;
            retval.ProjectTileTextColor = this.ProjectTileTextColor;
            retval.ProjectTileFontFamily = this.ProjectTileFontFamily;
            retval.ProjectTileFontSize = this.ProjectTileFontSize;
            retval.ProjectTileFontWeight = this.ProjectTileFontWeight;
            retval.ProjectTileFontItalic = this.ProjectTileFontItalic;
            retval.ProjectTileFontUnderline = this.ProjectTileFontUnderline;
            retval.ProjectTileFontStrikeout = this.ProjectTileFontStrikeout;
            retval.AdhocTileBackgroundColor = this.AdhocTileBackgroundColor;
            retval.AdhocTileTextColor = this.AdhocTileTextColor;
            retval.AdhocTileFontFamily = this.AdhocTileFontFamily;
            retval.AdhocTileFontSize = this.AdhocTileFontSize;
            retval.AdhocTileFontWeight = this.AdhocTileFontWeight;
            retval.AdhocTileFontItalic = this.AdhocTileFontItalic;
            retval.AdhocTileFontUnderline = this.AdhocTileFontUnderline;
            retval.AdhocTileFontStrikeout = this.AdhocTileFontStrikeout;
            retval.WindowsAuthentication = this.WindowsAuthentication;
            retval.PreloadMetadata = this.PreloadMetadata;
            retval.BackgroundImagePath = this.BackgroundImagePath;
            // BackgroundImage is assigned by reference, so the clone and the source share one byte
            // array. This differs from PdfTitleImage below, which gets its own copy.
            retval.BackgroundImage = this.BackgroundImage;
            retval.AllowUserElementSettings = this.AllowUserElementSettings;
            retval.BackgroundImageTabCaption = this.BackgroundImageTabCaption;

            // Global appearance templates are copied one by one through PresAppearance.Clone. A
            // null source list yields an empty list.
            retval.GlobalAppearanceTemplates = new List<PresAppearance>();
            if (this.GlobalAppearanceTemplates != null)
            {
                foreach (PresAppearance pr in this.GlobalAppearanceTemplates)
                {
                    retval.GlobalAppearanceTemplates.Add(pr.Clone());
                }
            }

            // Same handling as the global templates: each GUI appearance is cloned, and a null
            // source list gives an empty list.
            retval.AppGuiAppearances = new List<PresAppearance>();
            if (this.AppGuiAppearances != null)
            {
                foreach (PresAppearance pr in this.AppGuiAppearances)
                {
                    retval.AppGuiAppearances.Add(pr.Clone());
                }
            }

            retval.AppGuiUseDocumentDarkIcons = this.AppGuiUseDocumentDarkIcons;
            retval.AppGuiUseDarkIcons = this.AppGuiUseDarkIcons;
            retval.AppGuiAllowTableGraphSwitch = this.AppGuiAllowTableGraphSwitch;
            retval.AllowPrivacyMode = this.AllowPrivacyMode;
            retval.AppGuiUseWhiteAsForegroundColor = this.AppGuiUseWhiteAsForegroundColor;
            retval.AppGuiHideSidebarInformationArea = this.AppGuiHideSidebarInformationArea;
            retval.ShowNotSupportedDocumentTypes = this.ShowNotSupportedDocumentTypes;

            // Dashboard defaults are copied through DefaultDashboardValues.Clone, and a null
            // source list becomes an empty one.
            retval.DefaultDashboardValuesList = new List<DefaultDashboardValues>();
            if (this.DefaultDashboardValuesList != null)
            {
                foreach (DefaultDashboardValues ddv in this.DefaultDashboardValuesList)
                {
                    retval.DefaultDashboardValuesList.Add(ddv.Clone());
                }
            }
            
            retval.AllowAlternativeSecondLogin = this.AllowAlternativeSecondLogin;

            // A fresh default appearance is set first and is replaced by a clone only when the
            // source has one. As a result, DefaultAppearance is never null in the result.
            retval.DefaultAppearance = new PresAppearance();
            if (this.DefaultAppearance != null)
            {
                retval.DefaultAppearance = this.DefaultAppearance.Clone();
            }
            retval.PdfShowTitle = this.PdfShowTitle;
            retval.PdfTitle = this.PdfTitle;
            // Same pattern as DefaultAppearance, so PdfTitleAppearance is never null on the clone.
            retval.PdfTitleAppearance = new PresAppearance();
            if (this.PdfTitleAppearance != null)
            {
                retval.PdfTitleAppearance = this.PdfTitleAppearance.Clone();
            }
            retval.PdfTitleHorAlign = this.PdfTitleHorAlign;
            retval.PdfTitleVerAlign = this.PdfTitleVerAlign;
            retval.PdfTitleWidth = this.PdfTitleWidth;
            retval.PdfTitleHeight = this.PdfTitleHeight;
            retval.PdfTitleImageFile = this.PdfTitleImageFile;
            // The title image gets a new array of the same length filled by Array.Copy, so writing
            // to the clone's bytes does not change the source. A null image stays null.
            if (this.PdfTitleImage != null)
            {
                retval.PdfTitleImage = new byte[this.PdfTitleImage.Length];
                Array.Copy(this.PdfTitleImage, retval.PdfTitleImage, this.PdfTitleImage.Length);
            }
            else
            {
                retval.PdfTitleImage = null;
            }
            retval.PdfShowFootnote = this.PdfShowFootnote;
            retval.PdfFootnote = this.PdfFootnote;
            // Same pattern again, so PdfFootnoteAppearance is never null on the clone.
            retval.PdfFootnoteAppearance = new PresAppearance();
            if (this.PdfFootnoteAppearance != null)
            {
                retval.PdfFootnoteAppearance = this.PdfFootnoteAppearance.Clone();
            }
            retval.PdfFootnoteHorAlign = this.PdfFootnoteHorAlign;
            retval.PdfFootnoteVerAlign = this.PdfFootnoteVerAlign;
            retval.ShowVersionMissmatch = this.ShowVersionMissmatch;
            retval.SmtpActive = this.SmtpActive;
            retval.SmtpServer = this.SmtpServer;
            retval.SmtpSender = this.SmtpSender;
            retval.SmtpUseAuth = this.SmtpUseAuth;
            retval.SmtpUser = this.SmtpUser;
            retval.SmtpPassword = this.SmtpPassword;
            retval.SmtpPort = this.SmtpPort;
            retval.SmtpEnableSsl = this.SmtpEnableSsl;
            // SmtpMode and HomepageMode are enums and are copied by value.
            retval.SmtpMode = this.SmtpMode;

            // Connection names are copied into a new List, so adding or removing entries on the
            // clone leaves the source list as it was. Unlike the other lists here, a null source
            // stays null.
            retval.ExternalConnectionList = this.ExternalConnectionList != null ? new List<string>(this.ExternalConnectionList) : null;
            retval.HomepageMode = this.HomepageMode;

            return retval;
        }
        /// <summary>
        /// Field numbers define the protobuf wire identity of each property. Changing or reusing a
        /// number breaks reading data written earlier with this contract. The gaps in the sequence,
        /// such as 22 to 28, are simply unassigned.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(1)]
        public List<FixedElementColor> FixedElementColors { get; set; }
        [ProtoBuf.ProtoMemberAttribute(2)]
        public string TableTemplateId { get; set; }
        [ProtoBuf.ProtoMemberAttribute(3)]
        public string GraphTemplateId { get; set; }
        [ProtoBuf.ProtoMemberAttribute(4)]
        public string MapTemplateId { get; set; }
        [ProtoBuf.ProtoMemberAttribute(5)]
        public string TachoTemplateId { get; set; }
        [ProtoBuf.ProtoMemberAttribute(6)]
        public string XlreportPath { get; set; }
        [ProtoBuf.ProtoMemberAttribute(7)]
        public bool SetActualPeriodsYear { get; set; }
        [ProtoBuf.ProtoMemberAttribute(8)]
        public bool SetActualPeriodsMonth { get; set; }
        [ProtoBuf.ProtoMemberAttribute(9)]
        public bool HideActualElements { get; set; }
        [ProtoBuf.ProtoMemberAttribute(10)]
        public bool HideLocalCurrencies { get; set; }
        [ProtoBuf.ProtoMemberAttribute(11)]
        public bool SetActualPeriodsMonthMinus1 { get; set; }
        [ProtoBuf.ProtoMemberAttribute(12)]
        public bool UseGUID { get; set; }
        [ProtoBuf.ProtoMemberAttribute(13)]
        public string GUID { get; set; }
        [ProtoBuf.ProtoMemberAttribute(14)]
        public bool ResolveAbstractMembers { get; set; }
        [ProtoBuf.ProtoMemberAttribute(15)]
        public bool EnableDataCache { get; set; }
        [ProtoBuf.ProtoMemberAttribute(16)]
        public bool EnableDocCache { get; set; }
        [ProtoBuf.ProtoMemberAttribute(17)]
        public bool SuppressSmallValues { get; set; }
        [ProtoBuf.ProtoMemberAttribute(18)]
        public double SmallValues { get; set; }
        [ProtoBuf.ProtoMemberAttribute(19)]
        public List<TrafficLights> TrafficLightsList { get; set; }
        [ProtoBuf.ProtoMemberAttribute(20)]
        public bool UseSLPlusProtocol { get; set; }
        [ProtoBuf.ProtoMemberAttribute(21)]
        public bool StartXylonaWithSheetInParameter { get; set; }

        [ProtoBuf.ProtoMemberAttribute(29)]
        public string XylonaPath { get; set; }

        [ProtoBuf.ProtoMemberAttribute(31)]
        public PresXylonaExportExt XylonaExportSettings { get; set; }

        [ProtoBuf.ProtoMemberAttribute(41)]
        public string GeneralLoginMessage { get; set; }
        [ProtoBuf.ProtoMemberAttribute(42)]
        public bool ShowGeneralLoginMessage { get; set; }
        [ProtoBuf.ProtoMemberAttribute(43)]
        public Int32 FastBitmapSeriesThreshold { get; set; }

        [ProtoBuf.ProtoMemberAttribute(50)]
        public string ProjectTileBackgroundColor { get; set; }
        [ProtoBuf.ProtoMemberAttribute(51)]
        public string ProjectTileTextColor { get; set; }
        [ProtoBuf.ProtoMemberAttribute(52)]
        public string ProjectTileFontFamily { get; set; }
        [ProtoBuf.ProtoMemberAttribute(53)]
        public string ProjectTileFontWeight { get; set; }
        [ProtoBuf.ProtoMemberAttribute(54)]
        public int ProjectTileFontSize { get; set; }
        [ProtoBuf.ProtoMemberAttribute(55)]
        public bool ProjectTileFontItalic { get; set; }
        [ProtoBuf.ProtoMemberAttribute(56)]
        public bool ProjectTileFontUnderline { get; set; }
        [ProtoBuf.ProtoMemberAttribute(57)]
        public bool ProjectTileFontStrikeout { get; set; }
        [ProtoBuf.ProtoMemberAttribute(60)]
        public string AdhocTileBackgroundColor { get; set; }
        [ProtoBuf.ProtoMemberAttribute(61)]
        public string AdhocTileTextColor { get; set; }
        [ProtoBuf.ProtoMemberAttribute(62)]
        public string AdhocTileFontFamily { get; set; }
        [ProtoBuf.ProtoMemberAttribute(63)]
        public string AdhocTileFontWeight { get; set; }
        [ProtoBuf.ProtoMemberAttribute(64)]
        public int AdhocTileFontSize { get; set; }
        [ProtoBuf.ProtoMemberAttribute(65)]
        public bool AdhocTileFontItalic { get; set; }
        /// <summary>
        /// AdhocTileFontUnderline and AdhocTileFontStrikeout use numbers 80 and 81 instead of
        /// continuing the 60s run. Declaration order has no effect on the wire; only the numbers
        /// matter.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(80)]
        public bool AdhocTileFontUnderline { get; set; }
        [ProtoBuf.ProtoMemberAttribute(81)]
        public bool AdhocTileFontStrikeout { get; set; }
        /// <summary>
        /// Serialized with the rest, but not copied by Clone, so a cloned settings object has no
        /// font name list.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(66)]
        public string[] AvailableFontNames { get; set; }
        [ProtoBuf.ProtoMemberAttribute(67)]
        public bool WindowsAuthentication { get; set; }
        [ProtoBuf.ProtoMemberAttribute(68)]
        public bool PreloadMetadata { get; set; }
        [ProtoBuf.ProtoMemberAttribute(69)]
        public bool AllowUserElementSettings { get; set; }
        [ProtoBuf.ProtoMemberAttribute(70)]
        public string BackgroundImagePath { get; set; }
        /// <summary>
        /// Written as a protobuf bytes field. Clone shares this array rather than copying it.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(71)]
        public byte[] BackgroundImage { get; set; }
        [ProtoBuf.ProtoMemberAttribute(72)]
        public List<PresAppearance> GlobalAppearanceTemplates { get; set; }
        [ProtoBuf.ProtoMemberAttribute(73)]
        public List<PresAppearance> AppGuiAppearances { get; set; }
        

        [ProtoBuf.ProtoMemberAttribute(74)]
        public bool AppGuiUseDocumentDarkIcons { get; set; }
        [ProtoBuf.ProtoMemberAttribute(75)]
        public bool AppGuiUseDarkIcons { get; set; }
        [ProtoBuf.ProtoMemberAttribute(76)]
        public List<DefaultDashboardValues> DefaultDashboardValuesList { get; set; }
        [ProtoBuf.ProtoMemberAttribute(77)]
        public bool AllowAlternativeSecondLogin { get; set; }
        [ProtoBuf.ProtoMemberAttribute(78)]
        public string BackgroundImageTabCaption { get; set; }
        [ProtoBuf.ProtoMemberAttribute(90)]
        public bool PdfShowTitle { get; set; }
        [ProtoBuf.ProtoMemberAttribute(91)]
        public string PdfTitle { get; set; }
        [ProtoBuf.ProtoMemberAttribute(92)]
        public PresAppearance PdfTitleAppearance { get; set; }
        /// <summary>
        /// HAlign and VAlign are enums nested in PresAppearance and are stored as their numeric
        /// values.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(93)]
        public PresAppearance.HAlign PdfTitleHorAlign { get; set; }
        [ProtoBuf.ProtoMemberAttribute(94)]
        public PresAppearance.VAlign PdfTitleVerAlign { get; set; }
        [ProtoBuf.ProtoMemberAttribute(95)]
        public int PdfTitleHeight { get; set; }
        [ProtoBuf.ProtoMemberAttribute(96)]
        public int PdfTitleWidth { get; set; }
        [ProtoBuf.ProtoMemberAttribute(97)]
        public string PdfTitleImageFile { get; set; }
        [ProtoBuf.ProtoMemberAttribute(98)]
        public byte[] PdfTitleImage { get; set; }
        [ProtoBuf.ProtoMemberAttribute(100)]
        public bool PdfShowFootnote { get; set; }
        [ProtoBuf.ProtoMemberAttribute(101)]
        public string PdfFootnote { get; set; }
        [ProtoBuf.ProtoMemberAttribute(102)]
        public PresAppearance PdfFootnoteAppearance { get; set; }
        [ProtoBuf.ProtoMemberAttribute(103)]
        public PresAppearance.HAlign PdfFootnoteHorAlign { get; set; }
        [ProtoBuf.ProtoMemberAttribute(104)]
        public PresAppearance.VAlign PdfFootnoteVerAlign { get; set; }
        [ProtoBuf.ProtoMemberAttribute(105)]
        public bool AppGuiAllowTableGraphSwitch { get; set; }
        [ProtoBuf.ProtoMemberAttribute(106)]
        public bool AppGuiHideSidebarInformationArea { get; set; }
        [ProtoBuf.ProtoMemberAttribute(107)]
        public PresAppearance DefaultAppearance { get; set; }
        [ProtoBuf.ProtoMemberAttribute(108)]
        public bool HidePageNumbers { get; set; }
        [ProtoBuf.ProtoMemberAttribute(109)]
        public string HomepageBackgroundColor { get; set; }
        [ProtoBuf.ProtoMemberAttribute(110)]
        public bool ShowUserInformation { get; set; }
        [ProtoBuf.ProtoMemberAttribute(111)]
        public bool SmtpActive { get; set; }
        [ProtoBuf.ProtoMemberAttribute(112)]
        public string SmtpServer { get; set; }
        [ProtoBuf.ProtoMemberAttribute(113)]
        public string SmtpUser { get; set; }
        [ProtoBuf.ProtoMemberAttribute(114)]
        public string SmtpPassword { get; set; }
        [ProtoBuf.ProtoMemberAttribute(115)]
        public int SmtpPort { get; set; }
        [ProtoBuf.ProtoMemberAttribute(116)]
        public bool ShowVersionMissmatch { get; set; }
        [ProtoBuf.ProtoMemberAttribute(117)]
        public List<string> ExternalConnectionList { get; set; }
        [ProtoBuf.ProtoMemberAttribute(118)]
        public bool ShowNotSupportedDocumentTypes { get; set; }
        [ProtoBuf.ProtoMemberAttribute(119)]
        public bool DashboardCollaboration { get; set; }
        [ProtoBuf.ProtoMemberAttribute(120)]
        public string DashboardCollaborationUserId { get; set; }
        [ProtoBuf.ProtoMemberAttribute(121)]
        public bool AppGuiUseWhiteAsForegroundColor { get; set; }
        [ProtoBuf.ProtoMemberAttribute(122)]
        public bool AllowPrivacyMode { get; set; }
        [ProtoBuf.ProtoMemberAttribute(123)]
        public bool SmtpEnableSsl { get; set; }
        [ProtoBuf.ProtoMemberAttribute(124)]
        public bool SmtpUseAuth { get; set; }
        [ProtoBuf.ProtoMemberAttribute(125)]
        public string SmtpSender { get; set; }
        [ProtoBuf.ProtoMemberAttribute(126)]
        public EStarSmtpMode SmtpMode { get; set; }
        [ProtoBuf.ProtoMemberAttribute(127)]
        public List<MapColorRange> MapColorRangesList { get; set; }
        [ProtoBuf.ProtoMemberAttribute(128)]
        public EStarHomepageMode HomepageMode { get; set; }
        /// <summary>
        /// Serialized, but not copied by Clone, so a clone always reports false here.
        /// </summary>
        [ProtoBuf.ProtoMemberAttribute(129)]
        public bool EnableUpdateCheck { get; set; }
        
        /// <summary>
        /// Has no ProtoMemberAttribute, so this value exists only in memory: protobuf-net does not
        /// write it, and Clone does not copy it.
        /// </summary>
        public string ActLoggedInUserId { get; set; }

        /// <summary>
        /// Marks the given appearance as global, creates the list on first use, and appends that
        /// same instance rather than a copy. Later changes to the caller's object therefore show up
        /// in the list. A null argument is ignored. Duplicates are not checked, so adding one
        /// object twice stores it twice.
        /// </summary>
        public void AddGlobalAppearanceTemplate(PresAppearance appearanceIn)
        {
            if (appearanceIn != null)
            {
                appearanceIn.isGlobal = true;
                if (this.GlobalAppearanceTemplates == null)
                {
                    this.GlobalAppearanceTemplates = new List<PresAppearance>();
                }
                this.GlobalAppearanceTemplates.Add(appearanceIn);
            }
        }

        /// <summary>
        /// Same steps as AddGlobalAppearanceTemplate but targeting AppGuiAppearances, including
        /// setting isGlobal to true on the passed object.
        /// </summary>
        public void AddAppGuiAppearances(PresAppearance appearanceIn)
        {
            if (appearanceIn != null)
            {
                appearanceIn.isGlobal = true;
                if (this.AppGuiAppearances == null)
                {
                    this.AppGuiAppearances = new List<PresAppearance>();
                }
                this.AppGuiAppearances.Add(appearanceIn);
            }
        }

        
    }
}
