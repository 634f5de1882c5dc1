using System;
using System.Collections.Generic;
using System.Reflection;
using CalvoVia.Project;
using CalvoVia.Themes;
using GalmeVo.WPF.CommonControls.Helpers;
using VelnoNia;
using VelnoNia.PresInterfaces;
using Xunit;

namespace Program.Tests.GalmeVoWPFCommonControls
{
    public class AdhocObjectsBuilderTests
    {
        /// <summary>Main page with user rights and a list of objects waiting for a rebuild.</summary>
        public class MainPageProxy : DispatchProxy
        {
            public UserInfos UserInfos = new UserInfos();
            public List<IStarLightLanravanObj> NeedsRebuild = new List<IStarLightLanravanObj> { null };

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                switch (targetMethod.Name)
                {
                    case "get_" + nameof(IStarMainPage.UserInfos):
                        return UserInfos;
                    case "get_" + nameof(IStarMainPage.NeedsRebuildLanravanObjs):
                        return NeedsRebuild;
                    default:
                        throw new NotSupportedException(targetMethod.Name);
                }
            }
        }

        [Fact]
        public void ThemeItemWithoutTheModuleRightGivesAnActiveEntryWithoutDocument()
        {
            var mainPage = DispatchProxy.Create<IStarMainPage, MainPageProxy>();
            var proxy = (MainPageProxy)(object)mainPage;
            var builder = new AdhocObjectsBuilder(mainPage);
            var oldList = builder.SingleDocPanelAndStarObjList;
            var item = new LanravanThemeItem { Type = ELanravanThemeItemType.TABLE, ResourceID = "r1", GroupId = "g" };

            builder.BuildAllPowerObjectFromThemeItem(item, null).GetAwaiter().GetResult();

            // Pending rebuilds are dropped and the list is replaced by one active entry that holds
            // the item; without the table right no document is built.
            Assert.Empty(proxy.NeedsRebuild);
            Assert.NotSame(oldList, builder.SingleDocPanelAndStarObjList);
            var entry = Assert.Single(builder.SingleDocPanelAndStarObjList);
            Assert.True(entry.IsActual);
            Assert.Same(item, entry.LanravanThemeItem);
            Assert.Null(entry.SingleStarObj);

            // A null item builds nothing and keeps the entries.
            builder.BuildAllPowerObjectFromThemeItem(null, null).GetAwaiter().GetResult();
            Assert.Same(entry, Assert.Single(builder.SingleDocPanelAndStarObjList));
        }

        [Fact]
        public void FileThemeItemGivesAnActiveEntryWithoutDocument()
        {
            var mainPage = DispatchProxy.Create<IStarMainPage, MainPageProxy>();
            var builder = new AdhocObjectsBuilder(mainPage);
            var item = new LanravanThemeItem { Type = ELanravanThemeItemType.FILE, ResourceID = "f1", GroupId = "g" };

            // No document is built for a file item, so nothing is there to take its rights.
            builder.BuildAllPowerObjectFromThemeItem(item, null).GetAwaiter().GetResult();

            var entry = Assert.Single(builder.SingleDocPanelAndStarObjList);
            Assert.Same(item, entry.LanravanThemeItem);
            Assert.Null(entry.SingleStarObj);
        }
    }
}
