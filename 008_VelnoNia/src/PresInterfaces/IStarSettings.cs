using System;
using System.Collections.Generic;

namespace VelnoNia.PresInterfaces
{
    /// <summary>
    /// Application-wide settings and role flags for the session.
    /// </summary>
    public interface IStarSettings
    {
        /// <summary>
        /// UI culture; number and date formatting have their own culture setting.
        /// </summary>
        string Culture { get; set; }

        /// <summary>
        ///     The margin size for printing
        /// </summary>
        double MarginSizeForPrinting { get; set; }

        /// <summary>
        /// Set after the first start.
        /// </summary>
        bool StartedOnce { get; set; }

        /// <summary>
        ///true when no caching is supposed to be done .  <see="memberdescriptionById(29)" />
        /// </summary>
        /// <member name="LB  NoCache">true when no caching is supposed to be done .  <see="memberdescriptionById(29)" /></member>
        bool NoCache { get; set; }

        /// <summary>
        /// Requests a restart.
        /// </summary>
        bool Restart { get; set; }
        /// <summary>
        /// Marks an ad hoc login.
        /// </summary>
        bool AdHocLogin { get; set; }
        
        /// <summary>
        /// Document to open.
        /// </summary>
        string Doc { get; set; }

        EStarlightCaller StarlightCaller { get; set; } // IstarLight/BBA etc., default is Istarlight

        /// <summary>
        ///     starlight mode: defining what pages to show on designer mode-> all pages, on user mode ->only administrative and
        ///     principal pages
        /// </summary>
        EDesignerMode DesignerMode { get; set; }

        /// <summary>
        /// indicates that setting of designer mode has been changed (to inform open projects)
        /// </summary>
        event EventHandler<EDesignerMode> DesignerModeChanged;

        EActualPageType ActualPageType { get; set; } // indicates actual type of requested page -> global page, local page,
        // form

        IUserSettings UserSettings { get; set; }
        /// <summary>
        /// Languages offered at login.
        /// </summary>
        List<string> LoginLanguages { get; set; }

        /// <summary>
        /// Selects a secure HTTP connection.
        /// </summary>
        bool HttpSecure { get; set; }
        bool AdvancedDeveloper { get; set; }
        bool TempDeveloper { get; set; }
        /// <summary>
        /// Role flags; together they decide which features are shown.
        /// </summary>
        bool Admin { get; set; }
        bool Developer { get; set; }
        bool Debug { get; set; }
        /// <summary>
        /// Allows ad hoc logins.
        /// </summary>
        bool AllowAdHoc { get; set; }

        /// <summary>
        /// Handlers of ShowScriptErrorsChanged get the new value as their argument.
        /// </summary>
        bool ShowScriptErrors { get; set; }

        /// <summary>
        /// notification event when value of ShowScriptErrors has been changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"> value determines if script errors should be shown or not...</param>
        event EventHandler<bool> ShowScriptErrorsChanged;

        /// <summary>
        ///  if True shows a messagebox if interpretor function is called which is not implemented
        /// </summary>
        bool ShowVBNotImplemented { get; set; }

        /// <summary>
        /// Server address for the session.
        /// </summary>
        string Server { get; set; }
        string CultureForNumberDateFormat { get; set; }
        string Name { get; set; }
        /// <summary>
        /// Password held as plain text for the session.
        /// </summary>
        string Password { get; set; }
        /// <summary>
        /// Name of a second database.
        /// </summary>
        string Name2ndDB { get; set; }
        string SyreVoUid { get; set; }
        /// <summary>
        /// Page shown first after login.
        /// </summary>
        string StartPage { get; set; }
        bool ShowWarnings { get; set; }
        /// <summary>
        /// The Orig getters are read-only, so the user-set flags can differ from the starting
        /// values.
        /// </summary>
        bool ShowOrigWarnings { get; }
        bool ShowErrors { get; set; }
        bool ShowOrigErrors { get; }
        bool CalledFromDemo { get; set; }
        bool DisAllowCache { get; set; }
        /// <summary>
        /// There are two single sign-on force flags and a NoSSO flag; which one wins is decided
        /// elsewhere.
        /// </summary>
        bool ForceSSO { get; set; }
        bool ForceSSO2 { get; set; }
        bool NoSSO { get; set; }
        string ApplicationVersion { get; set; }
        string ProductVersion { get; set; }
        /// <summary>
        /// Set when the server version does not match the client version.
        /// </summary>
        bool IsDifferentServerVersion { get; set; }

        /// <summary>
        /// indicates that changes to a project can be made and saved
        /// </summary>
        bool DeveloperOwnsProject { get; set; }

        /// <summary>
        /// indicates that the value of DeveloperOwnsProject has been changed (to inform open projects)
        /// </summary>
        event EventHandler<bool> DeveloperOwnsProjectChanged;

        /// <summary>
        /// indicates that checkout of project is wanted; value needs to be revised after reopening the project
        /// </summary>
        bool DeveloperCheckOutProject { get; set; }

        /// <summary>
        /// Indicates that the dialog for checking out the document as been shown (prevent opening the messagebox multiple times)
        /// </summary>
        bool AskedDeveloperCheckOutProject { get; set; }

        /// <summary>
        /// Saves user settings to the path from GetUserSettingsPath.
        /// </summary>
        void SaveUserSettingsToFile();

        /// <summary>
        /// Reads a file from the given directory as raw bytes.
        /// </summary>
        byte[] Read(string dir, string fileName);
        string GetUserSettingsPath();

    }
}
