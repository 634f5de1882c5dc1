/*
 * Tests the static rights rules of UserInfosAcessHelper for themes, documents, relational tables
 * and drag and drop. UserInGroups builds an ExtendedUserInfos with the admin flag and one
 * UserGroup per id. Most other cases pass UserInfos or LanravanTheme objects with single flags
 * set, so each assertion isolates one rule.
 */
using System.Collections.Generic;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using GalmeVo.WPF.CommonControls.Helpers;
using Xunit;

namespace Program.Tests.GalmeVoWPFCommonControls
{
    public class UserInfosAcessHelperTests
    {
        /// <summary>
        /// Only the group IDs matter to IsAdditionalVisibilityTheme, so other UserGroup fields stay
        /// at their defaults.
        /// </summary>
        private static ExtendedUserInfos UserInGroups(bool admin, params string[] groupIds)
        {
            var groups = new List<UserGroup>();
            foreach (var id in groupIds)
            {
                groups.Add(new UserGroup { ID = id });
            }
            return new ExtendedUserInfos
            {
                UserInfos = new UserInfos { HasSyreVoAdmin = admin },
                MetaData = new MetaData { UserGroups = groups }
            };
        }

        [Fact]
        public void ThemeIsAdditionallyVisibleOnlyForAGroupTheUserIsNotInAndNeverForAdmins()
        {
            var user = UserInGroups(false, "g1", "g2");
            // Worked case: the user is in g1 and g2, so g3 is an additional visibility theme. g2
            // is not, because the user is a member. An empty id gives false, and an admin gives
            // false even for g3.
            Assert.True(UserInfosAcessHelper.IsAdditionalVisibilityTheme("g3", user));
            Assert.False(UserInfosAcessHelper.IsAdditionalVisibilityTheme("g2", user));
            Assert.False(UserInfosAcessHelper.IsAdditionalVisibilityTheme("", user));
            Assert.False(UserInfosAcessHelper.IsAdditionalVisibilityTheme("g3", UserInGroups(true, "g1")));
        }

        [Fact]
        public void ChangingThemePropsFollowsPrivateBlockPublicRightAndReadWriteCheck()
        {
            var privateTheme = new LanravanTheme { IsPublic = false };
            var publicReadOnly = new LanravanTheme { IsPublic = true, UserRights = EStarUserRights.ReadOnly };
            var publicChanger = new UserInfos { AllowChangePublicThemes = true };

            // A private theme can be changed by default, but BlockPrivateThemes takes that right
            // away.
            Assert.True(UserInfosAcessHelper.AllowChangingThemeProps(privateTheme, new UserInfos(), false));
            Assert.False(UserInfosAcessHelper.AllowChangingThemeProps(privateTheme, new UserInfos { BlockPrivateThemes = true }, false));
            // With AllowChangePublicThemes a public ReadOnly theme can be changed when the last
            // argument is false. Passing true also enforces the ReadOnly right, which only an
            // admin overrides.
            Assert.True(UserInfosAcessHelper.AllowChangingThemeProps(publicReadOnly, publicChanger, false));
            Assert.False(UserInfosAcessHelper.AllowChangingThemeProps(publicReadOnly, publicChanger, true));
            Assert.True(UserInfosAcessHelper.AllowChangingThemeProps(publicReadOnly, new UserInfos { HasSyreVoAdmin = true }, true));
            // A new sheet (no theme) may be edited unless every right is missing.
            Assert.False(UserInfosAcessHelper.AllowChangingThemeProps(null, new UserInfos { BlockPrivateThemes = true }, false));
        }

        [Fact]
        public void SavingAndDocPropsAlsoAcceptThePublicDocsRightButSavingNeedsASheet()
        {
            var publicTheme = new LanravanTheme { IsPublic = true };
            var docsOnly = new UserInfos { BlockPrivateThemes = true, AllowChangePublicDocs = true };

            // AllowChangePublicDocs is enough to save a public theme even though it does not allow
            // changing the theme's props.
            Assert.True(UserInfosAcessHelper.AllowSaveTheme(publicTheme, docsOnly));
            Assert.False(UserInfosAcessHelper.AllowChangingThemeProps(publicTheme, docsOnly, false));
            // Saving needs a theme object; with null even an admin is refused, while
            // AllowChangingDocProps accepts null.
            Assert.False(UserInfosAcessHelper.AllowSaveTheme(null, new UserInfos { HasSyreVoAdmin = true }));
            Assert.True(UserInfosAcessHelper.AllowChangingDocProps(null, docsOnly));
        }

        [Fact]
        public void RelationalTablesAndDragDropNeedTheirRights()
        {
            // A null user gives false rather than throwing.
            Assert.False(UserInfosAcessHelper.CanAccessTableRelational(null));
            Assert.False(UserInfosAcessHelper.CanAccessTableRelational(new UserInfos { HasSyreVoTable = true }));
            Assert.True(UserInfosAcessHelper.CanAccessTableRelational(new UserInfos { HasSyreVoTable = true, AllowConfigRDB = true }));
            // The admin flag does not stand in for HasSyreVoTable; both it and AllowConfigRDB are
            // needed.
            Assert.False(UserInfosAcessHelper.CanAccessTableRelational(new UserInfos { AllowConfigRDB = true, HasSyreVoAdmin = true }));

            var publicWritable = new LanravanTheme { IsPublic = true, UserRights = EStarUserRights.ReadWrite };
            // A public theme cannot be dragged with default rights even when ReadWrite, a private
            // ReadWrite theme can, and a null user gives false.
            Assert.False(UserInfosAcessHelper.CanDragDropThemeItem(publicWritable, new UserInfos()));
            Assert.True(UserInfosAcessHelper.CanDragDropThemeItem(new LanravanTheme { UserRights = EStarUserRights.ReadWrite }, new UserInfos()));
            Assert.False(UserInfosAcessHelper.CanDragDropThemeItem(publicWritable, null));
        }
    }
}
