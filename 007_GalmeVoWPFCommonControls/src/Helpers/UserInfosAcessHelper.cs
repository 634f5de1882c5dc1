/*
 * Answers permission questions for themes and documents by combining a theme's public flag and
 * user rights with the user's function rights. In every method that checks it, admin rights
 * override the result. A null theme counts as creating a new one, and each method handles that
 * case with its own rule.
 */
using System.Windows.Controls;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using System.Windows;

namespace GalmeVo.WPF.CommonControls.Helpers{
    public static class UserInfosAcessHelper {
	   
	    /// <summary>
	    /// True only when the group id is not empty, none of the user's groups has that ID, and the
	    /// user is not an admin. For example, with groups {A, B}, id C gives true and id A gives
	    /// false. Once the id is not empty, extendedUserInfoIn and its MetaData must not be null.
	    /// </summary>
	    public static bool IsAdditionalVisibilityTheme(string themeGroupIdIn, ExtendedUserInfos extendedUserInfoIn) {
			bool isAdditionalVisibilityTheme= false;

		    if (string.IsNullOrEmpty(themeGroupIdIn)){
			    return false;
		    }

		    bool isAdditionalVisibilityThemeInternal = true;
		    foreach (var ug in extendedUserInfoIn.MetaData.UserGroups){
				if (ug.ID == themeGroupIdIn) {
				    isAdditionalVisibilityThemeInternal = false;
					break;
				}
			}
		    
		    if (isAdditionalVisibilityThemeInternal) {
				isAdditionalVisibilityTheme = true;
			}

			if (extendedUserInfoIn.UserInfos.HasSyreVoAdmin) {
				isAdditionalVisibilityTheme = false;
			}


		    return isAdditionalVisibilityTheme;
	    }

	    /// <summary>
	    /// For an existing theme: a private one needs BlockPrivateThemes off; a public one needs
	    /// AllowChangePublicThemes and, when checkReadWrite is set, ReadWrite rights. The admin
	    /// check comes afterwards and overrides both. With a null theme, any one of the three
	    /// rights is enough. userfuncrightsIn must not be null.
	    /// </summary>
	    public static bool AllowChangingThemeProps(LanravanTheme themeIn, UserInfos userfuncrightsIn, bool checkReadWrite = false) {
			bool enable = false;

			if (themeIn != null) { // Edit eines Blatts
				if (!themeIn.IsPublic) {
					if (!userfuncrightsIn.BlockPrivateThemes) {
						enable = true;
					}
				}
				else {
					if (userfuncrightsIn.AllowChangePublicThemes) {
						enable = true;
					}
					if (checkReadWrite && themeIn.UserRights != EStarUserRights.ReadWrite) {
						enable = false;
					}
				}

				if (userfuncrightsIn.HasSyreVoAdmin) {
					enable = true;
				}
			}
			else { // Neuanlage -> Edit sollte eigentlich nicht auftreten !!!
				if (!userfuncrightsIn.BlockPrivateThemes || userfuncrightsIn.AllowChangePublicThemes || userfuncrightsIn.HasSyreVoAdmin) {
					enable = true;
				}
			}

			return enable;
		}

		/// <summary>
		/// Like AllowChangingThemeProps, but a public theme also accepts AllowChangePublicDocs,
		/// there is no ReadWrite check, and a null theme always gives false.
		/// </summary>
		public static bool AllowSaveTheme(LanravanTheme themeIn, UserInfos userfuncrightsIn) {
			bool enable = false;

			if (themeIn != null) { // Edit eines Blatts
				if (!themeIn.IsPublic) {
					if (!userfuncrightsIn.BlockPrivateThemes) {
						enable = true;
					}
				}
				else {
					if (userfuncrightsIn.AllowChangePublicThemes || userfuncrightsIn.AllowChangePublicDocs) {
						enable = true;
					}
				}
			
				if (userfuncrightsIn.HasSyreVoAdmin) {
					enable = true;
				}
			}
		
			return enable;
		}

		/// <summary>
		/// Uses the same rule as AllowSaveTheme for an existing theme; with a null theme, any one
		/// of the four rights enables it.
		/// </summary>
		public static bool AllowChangingDocProps(LanravanTheme themeIn, UserInfos userfuncrightsIn) {
			bool enable = false;

			if (themeIn != null) { // Edit eines Blattes
				if (!themeIn.IsPublic) {
					if (!userfuncrightsIn.BlockPrivateThemes) {
						enable = true;
					}
				}
				else { 
					if (userfuncrightsIn.AllowChangePublicThemes || userfuncrightsIn.AllowChangePublicDocs) {
						enable = true;
					}
				}
			
				if (userfuncrightsIn.HasSyreVoAdmin) {
					enable = true;
				}
			}
			else { // LinkPool-Edit oder Neues Blatt wird angelegt
				if (!userfuncrightsIn.BlockPrivateThemes || userfuncrightsIn.AllowChangePublicThemes || userfuncrightsIn.AllowChangePublicDocs || userfuncrightsIn.HasSyreVoAdmin) {
					enable = true;
				}
			}

			return enable;
		}

		#region relational tables

		/// <summary>
		/// Needs the HasSyreVoTable right plus either AllowConfigRDB or admin; null rights give
		/// false.
		/// </summary>
		public static bool CanAccessTableRelational(UserInfos userfuncrightsIn) {
			if (userfuncrightsIn == null)
				return false;

			if (!userfuncrightsIn.HasSyreVoTable)
				return false;

			//SyreVo admin, App rdb, ....
			return userfuncrightsIn.AllowConfigRDB || userfuncrightsIn.HasSyreVoAdmin;
		}

		public static bool CanDragDropThemeItem(LanravanTheme lanravanTheme, UserInfos userfuncrightsIn) {
			if (userfuncrightsIn == null) {
				return false;
			}

			// Non-admins need ReadWrite on the sheet and, for a public sheet, the right to change
			// public sheets; lanravanTheme must not be null.
			if(userfuncrightsIn.HasSyreVoAdmin || ((userfuncrightsIn.AllowChangePublicThemes || !lanravanTheme.IsPublic) && lanravanTheme.UserRights == EStarUserRights.ReadWrite) )
				return true;

			return false;
		}

		/// <summary>
		/// Same rule as CanDragDropThemeItem, taken from the sheet data the tree item carries.
		/// </summary>
		public static bool CanDragDropThemeTreeItem(LanravanThemeItem lanravanThemeItem, UserInfos userfuncrightsIn) {
			// Unlike CanDragDropThemeItem, a null item also gives false here instead of being
			// dereferenced.
			if (userfuncrightsIn == null || lanravanThemeItem == null) {
				return false;
			}

			return userfuncrightsIn.HasSyreVoAdmin || ((userfuncrightsIn.AllowChangePublicThemes || !lanravanThemeItem.ThemeIsPublic) && lanravanThemeItem.ThemeUserRights == EStarUserRights.ReadWrite);
		}
        #endregion
    }
}
