/*
 * A view model for the project-wide settings tab. Most properties pass straight through to
 * `_starMainPage.PresProject` and set `DashboardDesignerHelper.Changed`, and several of them
 * invert a stored "no/don't" flag. Page width and height are held in local fields seeded from the
 * project. They are written back to the project only when they fall within fixed bounds, and a
 * refresh command discards entries that were never accepted. Template sizes set the width and
 * height through those same setters. Two commands load an image file into the project's login
 * image or clear it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using GalmeVo.WPF.Helpers;
using GalmeVo.WPF.Localization;
using GalmeVo.WPF.StaticHelpers;
using BelveRio.Commanding;
using GalmeVo.WPF.Presentation.MainPage;
using BelveRio.Models;
using VelnoNia;
using VelnoNia.PresInterfaces;
using CalvoVia;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using System.Xaml;
using System.IO;
using Syncfusion.SfGrid.WPF;

namespace GalmeVo.WPF.ViewModels.DashboardDesigner
{
    public class DashboardExtendedProjectTabViewModel : ADashboardDesignerLockedViewModelBase
    {
		/// <summary>
		/// The bounds are inclusive: width must lie in 1300..4096 and height in 750..4096 before it
		/// reaches the project. The default template uses the two minimums.
		/// </summary>
		private readonly int _minWidth = 1300;
		private readonly int _maxWidth = 4096;
		private readonly int _minHeight = 750;
		private readonly int _maxHeight = 4096;

		/// <summary>
		/// These fields hold what the user typed, which can be out of range and so differ from the
		/// project's stored minimum size.
		/// </summary>
		private int _pageWidth;
		private int _pageHeight;

        private byte[] _imageData;

		private ETemplateSize? _selectedTemplateSize;

		#region public properties
		#region "basic settings"

		public bool AllowProjectCollaboration
		{
			get
			{
				return _starMainPage.PresProject.AllowProjectCollaboration;
			}
			// Every change, whether switching collaboration on or off, records the current user as
			// the collaboration user.
			set
			{
				_starMainPage.PresProject.AllowProjectCollaboration = value;
				DashboardDesignerHelper.Changed = true;
                _starMainPage.PresProject.ProjectCollaborationUserId = DashboardDesignerHelper.GetActUserId();
            }
        }
		public bool ProjectCollaborationIsEnabled
        {
            // Returns false when collaboration is off in the general settings. Otherwise it
            // returns true if the project does not allow collaboration, or if the project has no
            // collaboration user, or if that user is the current user. It returns false only when
            // another user holds it.
            get
            {
                if (!DashboardDesignerHelper.CollaborationIsEnabledInGenSettings()) return false;
                if (!AllowProjectCollaboration) return true;
                var userId = DashboardDesignerHelper.GetActUserId();
                if (_starMainPage.PresProject.ProjectCollaborationUserId == null || _starMainPage.PresProject.ProjectCollaborationUserId.Equals(userId)) return true;
                return false;
            }
            // The value is derived entirely from other state, so assignments from a binding are
            // ignored.
            set { }
        }

		public IEnumerable<object> UserGroups
		{
			get
			{
				// A localized "undefined" entry is inserted at index 0, so the real groups sit at
				// 1..n. `SelectedGroupIndex` depends on this offset. With no groups, an empty
				// sequence is returned without the placeholder.
				if (_starMainPage.MetaData.DesignerUserGroups != null && _starMainPage.MetaData.DesignerUserGroups.Any())
				{
					var list = _starMainPage.MetaData.DesignerUserGroups.ToList();
					list.Insert(0, "undefined".GetLocalized());
					return list;
				}
				return Enumerable.Empty<object>();
			}
		}
		#endregion

		#region "performance"
		/// <summary>
		/// The UI asks "allow" while the project stores "no": setting true writes
		/// `MobileNoGraphDrilldown = false`. The table and map properties below work the same way.
		/// </summary>
		public bool AllowGraphDrilldown
		{
			get
			{
				return !_starMainPage.PresProject.MobileNoGraphDrilldown;
			}

			set
			{
				_starMainPage.PresProject.MobileNoGraphDrilldown = !value;
				DashboardDesignerHelper.Changed = true;
			}
		}

		public bool AllowTableDrilldown
		{
			get
			{
				return !_starMainPage.PresProject.MobileNoTableDrilldown;
			}

			set
			{
				_starMainPage.PresProject.MobileNoTableDrilldown = !value;
				DashboardDesignerHelper.Changed = true;
			}
		}

		public bool AllowMapDrilldown
		{
			get
			{
				return !_starMainPage.PresProject.MobileNoMapDrilldown;
			}

			set
			{
				_starMainPage.PresProject.MobileNoMapDrilldown = !value;
                DashboardDesignerHelper.Changed = true;
			}
		}

		public bool AllowSyreVoBaseDocumentAccess
		{
			get
			{
				return _starMainPage.PresProject.AllowSyreVoBaseAccess;
			}

			set
			{
				_starMainPage.PresProject.AllowSyreVoBaseAccess = value;
				DashboardDesignerHelper.Changed = true;
			}
		}

		public bool AllowSetSlicerChangeView
		{
			get
			{
				return _starMainPage.PresProject.AllowSetSlicerChangeView;
			}

			set
			{
				_starMainPage.PresProject.AllowSetSlicerChangeView = value;
				DashboardDesignerHelper.Changed = true;
			}
		}

		public bool HandlePageControlsCompatibleToStarlight
		{
			get
			{
				return _starMainPage.PresProject.HandlePageControlsCompatibleToStarlight;
			}

			set
			{
				_starMainPage.PresProject.HandlePageControlsCompatibleToStarlight = value;
				DashboardDesignerHelper.Changed = true;
			}
		}

		/// <summary>
		/// Tri-state mapping. True means right mouse is on, whatever `ReducedContextMenu` holds.
		/// Null means right mouse is off with reduced menus. False means right mouse is off with no
		/// reduced menus. The setter writes both flags, so a round trip always yields the same
		/// state.
		/// </summary>
		public bool? FullReducedContextMenus
		{
			get
			{
				if (!_starMainPage.PresProject.MobileNoRightMouse)
				{
					return true;
				}
				else if (_starMainPage.PresProject.ReducedContextMenu)
				{
					return null;
				}
				else
				{
					return false;
				}
			}

			set
			{
				if (value == null)
				{
					_starMainPage.PresProject.ReducedContextMenu = true;
					_starMainPage.PresProject.MobileNoRightMouse = true;
				}
				else if (value.Value)
				{
					_starMainPage.PresProject.ReducedContextMenu = false;
					_starMainPage.PresProject.MobileNoRightMouse = false;
				}
				else
				{
					_starMainPage.PresProject.ReducedContextMenu = false;
					_starMainPage.PresProject.MobileNoRightMouse = true;
				}
				DashboardDesignerHelper.Changed = true;
			}
		}

		/// <summary>
		/// Inverted like the drilldown flags: true clears `MobileDontUseVB`.
		/// </summary>
		public bool ActivateScripts
		{
			get
			{
				return !_starMainPage.PresProject.MobileDontUseVB;
			}

			set
			{
				_starMainPage.PresProject.MobileDontUseVB = !value;
				DashboardDesignerHelper.Changed = true;
			}
		}

		public bool ObjectsNeedFilledDataset
		{
			get
			{
				return _starMainPage.PresProject.ObjectScriptsNeedFilledStarDatasetsOnPageInit;
			}

			set
			{
				_starMainPage.PresProject.ObjectScriptsNeedFilledStarDatasetsOnPageInit = value;
                DashboardDesignerHelper.Changed = true;
			}

        }

		public bool DeferPageActivated
		{
			get
			{
				return _starMainPage.PresProject.PageActivatedNeedsFilledStarDatasets;
			}

			set
			{
				_starMainPage.PresProject.PageActivatedNeedsFilledStarDatasets = value;
                DashboardDesignerHelper.Changed = true;
			}
		}

		public bool ActDeferIsHandled
		{
			get
			{
				return _starMainPage.PresProject.DeferredPageActivatedScriptHandledByScript;
			}

			set
			{
				_starMainPage.PresProject.DeferredPageActivatedScriptHandledByScript = value;
                DashboardDesignerHelper.Changed = true;
			}
		}

	    public bool ShowScriptErrors
	    {
	        get
	        {
	            return _starMainPage.StarSettings.ShowScriptErrors;
	        }

	        set
	        {
	            // This value lives in the user settings, not the project, and is saved to the
	            // settings file on every change. It also raises its own notification, which the
	            // project pass-through properties do not.
	            _starMainPage.StarSettings.ShowScriptErrors = value;
	            _starMainPage.StarSettings.SaveUserSettingsToFile();
                DashboardDesignerHelper.Changed = true;
                OnPropertyChanged("ShowScriptErrors");
	        }
	    }

		public bool EarlyAfterActivatedScript
		{
			get
			{
				return _starMainPage.PresProject.ExecuteAfterActivatedEarly;
			}

			set
			{
				_starMainPage.PresProject.ExecuteAfterActivatedEarly = value;
				DashboardDesignerHelper.Changed = true;
			}
		}

		public bool ActivateAdditionalScriptCompilation
		{
			get
			{
				return _starMainPage.PresProject.CompileScriptForStarlightPlus;
			}

			set
			{
				_starMainPage.PresProject.CompileScriptForStarlightPlus = value;
				DashboardDesignerHelper.Changed = true;
			}
		}

		public bool OptimiseHiddenLANRAVANObjects
		{
			get
			{
				return _starMainPage.PresProject.MobileOptimizeInvisibleObjects;
			}

			set
			{
				_starMainPage.PresProject.MobileOptimizeInvisibleObjects = value;
                DashboardDesignerHelper.Changed = true;
			}
		}

		public bool DisableExecutionOfActions
		{
			get
			{
				return _starMainPage.PresProject.TempBlockActions;
			}

			set
			{
				_starMainPage.PresProject.TempBlockActions = value;
				DashboardDesignerHelper.Changed = true;
			}
		}

		public bool DrillSync
		{
			get
			{
				return _starMainPage.PresProject.ElementSyncOnDrillUpDown;
			}

			set
			{
				_starMainPage.PresProject.ElementSyncOnDrillUpDown = value;
				DashboardDesignerHelper.Changed = true;
			}
		}
		#endregion

		#region "layout"
		public bool LayoutObjectInFront
		{
			get
			{
				return _starMainPage.PresProject.LayoutObjsInFront;
			}

			set
			{
				_starMainPage.PresProject.LayoutObjsInFront = value;
				DashboardDesignerHelper.Changed = true;

				// When layout objects are in front, every layout-page object's control gets this
				// fixed z-index. Otherwise each one is restored to its own stored `ZIndex`.
				int pushInFront = 32766;
				foreach (StarObj sObj in _starMainPage.LayoutPage)
				{
					if(_starMainPage.PresProject.LayoutObjsInFront)
                        System.Windows.Controls.Canvas.SetZIndex(sObj.SilverlightControlOriginalFe, pushInFront);
					else
                        System.Windows.Controls.Canvas.SetZIndex(sObj.SilverlightControlOriginalFe, sObj.PresObj.ZIndex);
				}
			}
		}

		/// <summary>
		/// Scans from index 1 to skip the "undefined" placeholder. It resolves the project's group
		/// ID to a group and returns the index of the first list entry equal to that group's
		/// caption. It returns 0 (the placeholder) when the ID matches no group or no caption
		/// matches.
		/// </summary>
		public int SelectedGroupIndex
		{
			get
			{
				List<object> groups = UserGroups.ToList();
				for (int i = 1; i < groups.Count; i++)
				{
					string groupIdAsString = _starMainPage.PresProject.GroupID;

                    if (groups[i] is not string)
                    {
						continue;
                    }
					var itemAsString = (string)groups[i];

					var groupAct = _starMainPage.MetaData.DesignerUserGroupsWithId.Find(g => g.ID == groupIdAsString);
                    if (groupAct == null) return 0;
					if (groupAct.Caption.Equals(itemAsString))
					{
						return i;
					}
				}

				return 0;
			}

			// `value` must be a valid index into the current `UserGroups` list, or the list
			// indexer throws. When no group matches the chosen entry, the project's group ID is
			// set to an empty string.
			set
			{
				int i = value;
				List<object> groups = UserGroups.ToList();
				UserGroup group = _starMainPage.MetaData.DesignerUserGroupsWithId.Find(g => (object)g.Caption == groups[i]);
                if (group == null)
                {
                    _starMainPage.PresProject.GroupID = "";
                }
                else
                {
                    _starMainPage.PresProject.GroupID = group.ID;
                }
				DashboardDesignerHelper.Changed = true;
			}
		}

		/// <summary>
		/// Lists every `EColorStyle` value in declaration order, for the colour-style selector.
		/// </summary>
		public IEnumerable<EColorStyle> GraphStyleColors
		{
			get
			{
				return Enum.GetValues(typeof(EColorStyle)).Cast<EColorStyle>();
			}
        }

		public EColorStyle SelectedGraphStyleColor
		{
			get
			{
				return _starMainPage.PresProject.ColorStyle;
			}

			set
			{
				_starMainPage.PresProject.ColorStyle = value;
				DashboardDesignerHelper.Changed = true;
			}
		}

		public int PageWidth
		{
			get
			{
				return _pageWidth;
			}

			// The typed value is always kept and shown, but it is stored only when it differs and
			// lies in range. For example, 1000 stays in the field while the project keeps its old
			// width. Accepting a value also resizes the designer rectangle.
			set
			{
				_pageWidth = value;
				OnPropertyChanged("PageWidth");

				if (_starMainPage.PresProject.MinPageWidth != value && value >= _minWidth && value <= _maxWidth)
				{
					_starMainPage.PresProject.MinPageWidth = value;
                    DashboardDesignerHelper.Changed = true;
					((StarMainPage)_starMainPage).BuildPage.ResizeDesignerRectangle();
				}
			}
		}

		public int PageHeight
		{
			get
			{
				return _pageHeight;
			}

			set
			{
				_pageHeight = value;
				OnPropertyChanged("PageHeight");

				if (_starMainPage.PresProject.MinPageHeight != value && value >= _minHeight && value <= _maxHeight)
				{
					_starMainPage.PresProject.MinPageHeight = value;
                    DashboardDesignerHelper.Changed = true;
					((StarMainPage)_starMainPage).BuildPage.ResizeDesignerRectangle();
				}
			}
		}

		public byte[] ImageData
		{
			get { return _imageData; }
			set
			{
				_imageData = value;
				OnPropertyChanged("ImageData");
				if(_starMainPage.PresProject != null)
				{
					_starMainPage.PresProject.LoginImage1 = value;
					_starMainPage.PresProject.LoginImage2 = null;
					DashboardDesignerHelper.Changed = true;
				}
			}
		}

		public Object RefreshSizeValues { get; set; }

		#endregion

		public enum ETemplateSize
		{
			Default,
			HD_16_9,
			HD_16_10,
		}

		/// <summary>
		/// A single static list shared by all instances. Its captions are display text only, and
		/// the sizes themselves come from the switch in `SelectedTemplateSize`.
		/// </summary>
		private static readonly IEnumerable<CaptionObjectWrapper<ETemplateSize>> templateSizes = new List<CaptionObjectWrapper<ETemplateSize>>()
		{
			new CaptionObjectWrapper<ETemplateSize>()
			{
				Caption = "Default".GetLocalized(),
				Item = ETemplateSize.Default
			},
			new CaptionObjectWrapper<ETemplateSize>()
			{
				Caption = "1920x1080",
				Item = ETemplateSize.HD_16_9,
			},
			new CaptionObjectWrapper<ETemplateSize>()
			{
				Caption = "1920x1300",
				Item = ETemplateSize.HD_16_10
			}
		};

		public IEnumerable<CaptionObjectWrapper<ETemplateSize>> AvailableTemplateSizes
		{
			get
			{
				return templateSizes;
			}
		}

		public ETemplateSize? SelectedTemplateSize
		{
			get
			{
				return _selectedTemplateSize;
			}

			set
			{
				// The sizes are assigned through the `PageWidth` and `PageHeight` setters, so
				// range checks and designer resizing apply. `HD_16_10` uses `_minWidth` (1300) as
				// its height, matching its "1920x1300" caption. A null selection changes no sizes.
				if (value != null)
				{
					switch (value)
					{
						case ETemplateSize.Default:
							PageWidth = _minWidth;
							PageHeight = _minHeight;
							break;
						case ETemplateSize.HD_16_9:
							PageWidth = 1920;
							PageHeight = 1080;
							break;
						case ETemplateSize.HD_16_10:
							PageWidth = 1920;
							PageHeight = _minWidth;
							break;
						default:
							break;
					}
				}

				Set(ref _selectedTemplateSize, value);
			}
		}

		#endregion

		#region private methods
		private void LoadImage()
		{

			// If the dialog is cancelled, `ShowDialog` returns false or null and the image stays
			// unchanged. The whole file is read into memory, and read errors are not caught here.
			var dialog = new OpenFileDialog()
			{
				Filter = "Images (*.jpg;*.png)|*.jpg;*.png|All files|*.*"
			};

			var result = dialog.ShowDialog();

			if (result.GetValueOrDefault())
			{
				ImageData = System.IO.File.ReadAllBytes(dialog.FileName);
			}
		}

		/// <summary>
		/// Going through the setter clears both login images in the project and marks the project
		/// changed.
		/// </summary>
		private void DelImage()
		{
			ImageData = null;
		}
		#endregion

		#region commands
		public RelayCommand RefreshSizeValuesCommand
		{
			get; set;
		}

		public RelayCommand AddDashboardImageCommand
		{
			get;
		}

		public RelayCommand DelDashboardImageCommand
		{
			get;
		}
		#endregion

		/// <summary>
		/// The width and height fields start from the project's stored minimums, and no template is
		/// preselected.
		/// </summary>
		public DashboardExtendedProjectTabViewModel(VelnoNia.PresInterfaces.IStarSettings starSettings, VelnoNia.IStarMainPage starMainPage, DashboardDesignerEvents dashboardEvents) : base(starSettings, starMainPage)
		{
			_selectedTemplateSize = null;
			_pageWidth = _starMainPage.PresProject.MinPageWidth;
			_pageHeight = _starMainPage.PresProject.MinPageHeight;

			AddDashboardImageCommand = new RelayCommand(LoadImage);
			DelDashboardImageCommand = new RelayCommand(DelImage);
			// The fields are assigned directly, not through the setters, so nothing is written
			// back to the project. Then both properties are notified so the UI drops any
			// out-of-range values the project never accepted.
			RefreshSizeValuesCommand = new RelayCommand(() => {
			  this._pageWidth = this._starMainPage.PresProject.MinPageWidth;
			  this._pageHeight = this._starMainPage.PresProject.MinPageHeight;
			  OnPropertyChanged("PageWidth");
			  OnPropertyChanged("PageHeight");
			});
		}
	}
}
