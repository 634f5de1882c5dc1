using System.Collections.Generic;
using CalvoVia.AllPower;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;
using SolriNia.WPF.Models;
using GalmeVo.WPF.CommonControls.Helpers;
using Xunit;

namespace Program.Tests.GalmeVoWPFCommonControls
{
    public class UpperCallsTests
    {
        [Fact]
        public void CommentTextsLandInTheirCellAndCommentsOutsideTheDatasetAreSkipped()
        {
            var result = new AllPowerResult
            {
                StarDataset = new StarDataset
                {
                    NumberCols = 2,
                    NumberRows = 3,
                    NumberComparisons = 1,
                    CommentText = new List<LanravanDataText>
                    {
                        new LanravanDataText { Col = 1, Row = 2, Comp = 0, Text = "checked" },
                        new LanravanDataText { Col = 2, Row = 0, Comp = 0, Text = "outside" }
                    }
                }
            };

            var comments = LanravanDataPoints.GetCommentTextFromAllPowerData(result);

            Assert.Equal(new[] { 2, 3, 1 }, new[] { comments.GetLength(0), comments.GetLength(1), comments.GetLength(2) });
            Assert.Equal("checked", comments[1, 2, 0]);
            Assert.Null(comments[0, 0, 0]);
        }

        [Fact]
        public void TreeItemDragNeedsReadWriteOnTheSheetAndThePublicRightUnlessAdmin()
        {
            var publicItem = new LanravanThemeItem { ThemeIsPublic = true, ThemeUserRights = EStarUserRights.ReadWrite };
            var privateReadOnly = new LanravanThemeItem { ThemeIsPublic = false, ThemeUserRights = EStarUserRights.ReadOnly };

            Assert.False(UserInfosAcessHelper.CanDragDropThemeTreeItem(publicItem, new UserInfos()));
            Assert.True(UserInfosAcessHelper.CanDragDropThemeTreeItem(publicItem, new UserInfos { AllowChangePublicThemes = true }));
            Assert.False(UserInfosAcessHelper.CanDragDropThemeTreeItem(privateReadOnly, new UserInfos()));
            Assert.True(UserInfosAcessHelper.CanDragDropThemeTreeItem(privateReadOnly, new UserInfos { HasSyreVoAdmin = true }));
            Assert.False(UserInfosAcessHelper.CanDragDropThemeTreeItem(null, new UserInfos { HasSyreVoAdmin = true }));
        }
    }
}
