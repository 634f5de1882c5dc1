/*
 * A dialog control for naming a new project, a new page or a project saved under a new name. Init
 * picks the mode from the header text, sets the button caption and, for projects, fills and
 * preselects the user-group combo box. GetData then validates and cleans the typed name and stores
 * the results in ProjectName and ProjectGroupId. The fields isProject, isSaveAs, _notAllowedNames
 * and rtOk link Init, the validation methods and IsOkay, so Init is expected to run before GetData
 * or IsAllowedName.
 */
using CalvoVia.MetaInfos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32.SafeHandles;
using VelnoNia;
using BelveRio.CommonControls;
using GalmeVo.WPF.Localization;

namespace GalmeVo.WPF.CommonControls.Controls.Create
{
    public partial class CreateNewProjectOrPage : IDisposable, ICreateNewProjectOrPage
    {
       

        public string ProjectName { get; set; }

        public string ProjectGroupId { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public CreateNewProjectOrPage()
        {
            InitializeComponent();
            // The OK state starts as true, so IsOkay reports true until a group-selection change
            // recomputes it.
            rtOk = true;
        }

        /// <summary>
        /// Initialisiert den Steuerelement.
        /// </summary>
        public void Init(IStarMainPage starMainPage, string header,string currentprojectname="", string groupIdIn = null)
        {
            // The switch below matches exact English header strings; a header that matches no case
            // changes no flags and leaves the button text as it was.
            _header = header;
            // The reserved-name list is rebuilt on every Init, so repeated calls do not add
            // duplicates.
            DisallowedPages();
            switch (_header.ToString())

            {
                case "Create new project":
                    isProject = true;
                    isSaveAs = false;
                    pageOrProjectString = "Project";
                    buttonText = "Create".GetLocalized();
                    break;
                case "Save project as":
                    isProject = true;
                    isSaveAs = true;
                    pageOrProjectString = "Project";
                    buttonText = "Save".GetLocalized();
                    break;
                // Only the button text is set here; isProject and isSaveAs keep their current
                // values, which are false on a fresh instance, so page mode depends on that
                // default.
                case "Create new page":
               
                    buttonText = "Create".GetLocalized();
                    break;
            }
            try
            {
                // An empty argument keeps any name stored by an earlier Init instead of clearing
                // it.
                if (!String.IsNullOrEmpty(currentprojectname))
                {
                    currentProjectName = currentprojectname;
                }
                
                if (isProject)
                {
                    comboboxAllGroups.Visibility = Visibility.Visible; 
                    labelProjectGroupId.Visibility = Visibility.Visible;
                    // The old list and selection are cleared first, so a repeated Init does not
                    // show groups from an earlier page.
                    comboboxAllGroups.ItemsSource = null;
                    comboboxAllGroups.SelectedItem = null;
                    if (starMainPage.MetaData != null)
                    {
                        if (starMainPage.MetaData.UserGroups != null && starMainPage.MetaData.UserGroups.Count > 0)
                        {
                            // Groups are sorted by caption, and index 0 preselects the
                            // alphabetically first group when no matching ID is found below.
                            comboboxAllGroups.ItemsSource = starMainPage.MetaData.UserGroups.OrderBy(e => e.Caption);
                            comboboxAllGroups.DisplayMemberPath = "Caption";
                            comboboxAllGroups.SelectedIndex = 0;
                           
                            string selectedGroupId = groupIdIn;
                            // The current project's group is used only when groupIdIn is null; an
                            // empty string skips the fallback and leaves the first group selected.
                            if (groupIdIn == null)
                            {
                                selectedGroupId = starMainPage.PresProject?.GroupID;
                            }
                            
                            if (string.IsNullOrEmpty(selectedGroupId) == false)
                            {
                                // Linear search for the item whose ID equals the wanted group ID,
                                // for example the third sorted group gives index 2; with no match
                                // the selection stays at 0.
                                int i = -1;
                                foreach (UserGroup ug in comboboxAllGroups.Items)
                                {
                                    i += 1;

                                    if (Equals(ug.ID, selectedGroupId))
                                    {
                                        comboboxAllGroups.SelectedIndex = i;
                                        break;
                                    }
                                }
                            }

                        }

                    }
                    // In save-as mode the preselected group is locked, so the project keeps its
                    // group.
                    if (isSaveAs)
                    {
                        comboboxAllGroups.IsEnabled = false;
                    }
                    else
                    {
                        comboboxAllGroups.IsEnabled = true;
                    }
                }
                else
                {
                    comboboxAllGroups.Visibility = Visibility.Hidden;
                    labelProjectGroupId.Visibility = Visibility.Hidden;
                }
            }
            catch 
            {
            }
        }
        private void DisallowedPages()
        {
            try
            {
                _notAllowedNames.Clear();
                // The entries are uppercase because every check compares against Trim().ToUpper()
                // of the typed name.
                _notAllowedNames.Add("LAYOUT");
                _notAllowedNames.Add("TEMPLATE");
                _notAllowedNames.Add("(LAYOUTTEMPLATE)");
                _notAllowedNames.Add("(LAYOUT TEMPLATE)");
                _notAllowedNames.Add("(LAYOUT_TEMPLATE)");
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Diese Methode prüft den Namen des Projektes ob dieser gültig ist.
        /// </summary>
        public bool IsAllowedName()
        {
            // An empty box is rejected, but text of only spaces passes: it trims to "", which is
            // not in the list. For example " layout " becomes "LAYOUT" and is rejected.
            if (textBoxProjectName.Text.Length == 0)
            {
                return false;
            }
            return !_notAllowedNames.Contains(textBoxProjectName.Text.Trim().ToUpper());
        }

        /// <summary>
        /// Returns the entered project name
        /// </summary>
        ///<returns></returns>
        public string GetName()
        {
            // The name is only trimmed and uppercased here, not run through CleanProjectName, so
            // it can differ from ProjectName after GetData.
            return textBoxProjectName.Text.Trim().ToUpper();
        }
        public bool GetData(bool showMessagesIn)
        {
            bool ret = false;
            // Reserved names are checked only in page mode and before cleaning, against the raw
            // trimmed, uppercased text.
            if (isProject == false && _notAllowedNames.Contains(textBoxProjectName.Text.Trim().ToUpper()))
            {
                if (showMessagesIn) 
                {
                    MessageBox.Show(string.Format("Page name '{0}' is reserved. Please change the page name!".GetLocalized(), textBoxProjectName.Text), "", MessageBoxButton.OK);
                }

                return false;
            }

            // Example: "My Page?" cleans to "MyPage". Because this differs from the text, the text
            // box is rewritten and the method returns false. A second call then sees matching text
            // and reaches the final branch, which can return true.
            string cleaned = CleanProjectName(textBoxProjectName.Text);
            if (cleaned.Equals(textBoxProjectName.Text) == false && string.IsNullOrEmpty(cleaned) == false)
            {

                if (showMessagesIn)
                {
                    MessageBox.Show(string.Format("{0} name '{1}' contains invalid characters. Name changed to '{2}'".GetLocalized(), pageOrProjectString, textBoxProjectName.Text, cleaned), "Invalid name".GetLocalized(), MessageBoxButton.OK);
                }
                ProjectName = cleaned;

                textBoxProjectName.Text = cleaned;
                //Die allowedName-Prüfung hier macht keinen Sinn, da man den Namen nicht editieren kann, wenns reserviert ist.
            }
            else if (string.IsNullOrEmpty(cleaned))
            {
                if (showMessagesIn)
                {
                    MessageBox.Show("Only spaces are not allowed as name".GetLocalized(), "Empty name".GetLocalized(), MessageBoxButton.OK);
                }
                ProjectName = cleaned;
            }
            else
            {
                ProjectName = cleaned;
                // In project mode success also needs a selected group, whose ID is copied to
                // ProjectGroupId; with no group selected the method returns false with ProjectName
                // already set.
                if (isProject)
                {
                    UserGroup selectedGroup = comboboxAllGroups.SelectedItem as UserGroup;
                    if (selectedGroup != null)
                    {
                        ProjectGroupId = selectedGroup.ID;
                        ret = true;
                    }
                }
                else
                {
                    ret = true;
                }


            }


            return ret;
        }

        /// <summary>
        /// Set focus on project name text box
        /// </summary>
        public void SetProjectNameFocus()
        {
            textBoxProjectName.Focus();
        }
        public string CleanProjectName(string nameIn)
        {
            // Every occurrence of each listed character is removed, including spaces inside the
            // name, while letter case is kept; for example "a b(c)" becomes "abc".
            return nameIn
                 .Replace(" ", "")
                 .Replace("?", "")
                 .Replace("*", "")
                 .Replace("|", "")
                 .Replace("<", "")
                 .Replace(">", "")
                 .Replace("§", "")
                 .Replace("$", "")
                 .Replace("%", "")
                 .Replace("&", "")
                 .Replace("#", "")
                 .Replace("~", "")
                 .Replace(@"\", "")
                 .Replace("µ", "")
                 .Replace("@", "")
                 .Replace("€", "")
                 .Replace("/", "")
                 .Replace(":", "")
                 .Replace("\"", "")
                 .Replace("=", "")
                 .Replace("(", "")
                 .Replace(")", "");


        }

        /// <summary>
        /// This returns the name passed to Init, not the current text of the text box.
        /// </summary>
        public string TextBoxProjectName => currentProjectName;

        private void ComboboxAllGroups_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CheckComboAndText();
        }

        /// <summary>
        /// Check if required fields are set and update the okay flag.
        /// </summary>
        private void CheckComboAndText()
        {
            if (isProject)
            {
                // Project mode needs non-blank text and a selected group; page mode needs only
                // non-blank text.
                rtOk = string.IsNullOrWhiteSpace(textBoxProjectName.Text) == false && comboboxAllGroups.SelectedItem != null;
            }
            else
            {
                rtOk = string.IsNullOrWhiteSpace(textBoxProjectName.Text) == false;
            }
        }

        public bool IsOkay()
        {
            return rtOk;
        }

        private void Close()
        {
            // Raises OnClosed with this control as sender.
            OnClosed?.Invoke(this, EventArgs.Empty);
        }

        public string OkButtonText
        {
            get
            {
                // Default is "OK"; Init replaces it with the localized "Create" or "Save" for
                // headers it recognises.
                return buttonText;
            }
            set
            {
                buttonText = value;
            }
        }

        /// <summary>Dispose of resource(s).</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>dispose of resources.</summary>
        private void Dispose(bool pmDisposing)
        {
            // A second Dispose call returns at once, so the handle is disposed at most once.
            if (rtDisposed)
            {
                return;
            }
            if (pmDisposing)
            {
                rtHandle.Dispose();
            }
            rtDisposed = true;
        }

       
        /// <summary>Event handler as fired, when the control and all child elements have been rendered.</summary>
        private void CreateNewProjectOrPage_OnLoaded(object sender, RoutedEventArgs e)
        {
            textBoxProjectName.Focus();
        }

        /// <summary>
        /// Event that is raised as soon as the button OK was pressed.
        /// </summary>
        public EventHandler OnClosed;

        private bool rtOk;

        // NotAllowedNames-Liste
        private readonly List<string> _notAllowedNames = new List<string>();
        /// <summary>
        /// This returns the same list instance, so changes made by callers are visible to the
        /// checks until the next Init clears and refills it.
        /// </summary>
        public List<string> NotAllowedList => _notAllowedNames;

        private string buttonText = "OK";
        private string currentProjectName = "";
        /// <summary>
        /// Flag, ob ein Projekt angelegt wird.
        /// </summary>
        private bool isProject;

        /// <summary>
        /// Flag, ob ein Projekt gespeichtert wird.
        /// </summary>
        private bool isSaveAs;

        /// <summary>Header of this control.</summary>
        private string _header;

        /// <summary>
        /// Page or project
        /// </summary>
        private string pageOrProjectString = "Page";

        private bool rtDisposed;
        /// <summary>
        /// The handle wraps a zero pointer and exists only so the dispose pattern has a resource to
        /// release.
        /// </summary>
        private readonly SafeHandle rtHandle = new SafeFileHandle(IntPtr.Zero, true);

    }
}
