/*
 * Exercises CompressAndSerializer round trips for each ProtoBuf kind and for the overloads without
 * a kind, plus its Equal helper and CloneFunction.CloneInstance. Model objects such as views,
 * pages with page objects, dimensions, analysis options and server action batches are serialized,
 * read back and compared member by member or through Equal. Other tests fix that kinds without a
 * ProtoBuf branch give null, that clones drop members outside the serialized set, and that option
 * equality covers combo settings.
 */
using System.Linq;
using CalvoVia.AllPower;
using CalvoVia.Appearance;
using CalvoVia.Controls;
using CalvoVia.Functions;
using CalvoVia.MetaInfos;
using CalvoVia.Project;
using CalvoVia.Server;
using Xunit;

namespace Program.Tests.CalvoVia
{
    public class CompressAndSerializerTests
    {
        /// <summary>
        /// Fifty copies of one caption make the payload highly repetitive, so the compressing kinds
        /// shrink it below its uncompressed size.
        /// </summary>
        private static StarView SampleView()
        {
            return new StarView
            {
                Caption = "Sales",
                ViewId = "V1",
                Stamp = "2026",
                Captions = Enumerable.Repeat("Umsatz Umsatz Umsatz", 50).ToList(),
                FatherDimId = new DimId { MasterId = "Product", DatabaseId = "Db", ViewId = "V1" }
            };
        }

        [Theory]
        [InlineData(CompressAndSerializer.ESerializerType.ProtoBuf)]
        [InlineData(CompressAndSerializer.ESerializerType.ProtoBufMiniLZO)]
        [InlineData(CompressAndSerializer.ESerializerType.ProtoBufQuickLZ)]
        [InlineData(CompressAndSerializer.ESerializerType.ProtoBufQuickLZEx)]
        public void EveryProtoBufKindRestoresTheObject(CompressAndSerializer.ESerializerType type)
        {
            StarView view = SampleView();

            // unc receives the uncompressed length and len the length Deserialize reports; the two
            // must match for every kind.
            byte[] bytes = CompressAndSerializer.Serialize(view, out int unc, type);
            var back = (StarView)CompressAndSerializer.Deserialize<StarView>(bytes, out int len, type);

            Assert.Equal(unc, len);
            Assert.Equal("Sales", back.Caption);
            Assert.Equal(view.Captions, back.Captions);
            Assert.True(back.FatherDimId.Equals(view.FatherDimId));
            // Only the two QuickLZ kinds must give fewer bytes than the uncompressed length; for
            // ProtoBuf and ProtoBufMiniLZO this assert requires that the bytes are not fewer.
            bool quickLZ = type == CompressAndSerializer.ESerializerType.ProtoBufQuickLZ || type == CompressAndSerializer.ESerializerType.ProtoBufQuickLZEx;
            Assert.Equal(quickLZ, bytes.Length < unc);
        }

        [Fact]
        public void APageGoesThroughTheOverloadsWithoutAKind()
        {
            var page = new PresPageS { PageName = new PageName("Sales") };
            page.PageObjects.Add(new GroupBoxBaseObj("Box", "U1", "Caption", 1, 2, 250, 125));

            // With no kind given, the overloads must still round-trip a page holding one group
            // box.
            byte[] bytes = CompressAndSerializer.Serialize(page);
            var back = CompressAndSerializer.Deserialize<PresPageS>(bytes, out _) as PresPageS;

            Assert.NotNull(back);
            Assert.True(CompressAndSerializer.Equal(page, back));
            // The object comes back as GroupBoxBaseObj, not as its base type, and keeps its text.
            Assert.Equal("Caption", Assert.IsType<GroupBoxBaseObj>(Assert.Single(back.PageObjects)).Text);
        }

        [Fact]
        public void KindsWithoutAProtoBufBranchGiveNull()
        {
            // NetBinary and NetBinaryQuickLZ have no ProtoBuf branch, so both directions return
            // null rather than throwing.
            Assert.Null(CompressAndSerializer.Serialize(SampleView(), CompressAndSerializer.ESerializerType.NetBinary));
            Assert.Null(CompressAndSerializer.Deserialize<StarView>(new byte[] { 1, 2 }, out _, CompressAndSerializer.ESerializerType.NetBinaryQuickLZ));
        }

        [Fact]
        public void QuickLZKindReadsUncompressedBytesAsTheyAre()
        {
            byte[] plain = CompressAndSerializer.Serialize(SampleView(), CompressAndSerializer.ESerializerType.ProtoBuf);

            // The bytes were written without compression, yet they read back under
            // ProtoBufQuickLZ, so the reader accepts uncompressed input for that kind.
            var back = (StarView)CompressAndSerializer.Deserialize<StarView>(plain, out _, CompressAndSerializer.ESerializerType.ProtoBufQuickLZ);

            Assert.Equal("V1", back.ViewId);
        }

        [Fact]
        public void EqualComparesTheSerializedMembers()
        {
            Assert.True(CompressAndSerializer.Equal(new ArgbColor(1, 2, 3), new ArgbColor(1, 2, 3)));
            Assert.False(CompressAndSerializer.Equal(new ArgbColor(1, 2, 3), new ArgbColor(1, 2, 4)));
            // Two nulls compare equal.
            Assert.True(CompressAndSerializer.Equal<ArgbColor>(null, null));
        }

        [Fact]
        public void CloneInstanceCopiesOnlyTheSerializedMembers()
        {
            var dim = new StarDim { Caption = "Product", DimId = new DimId { MasterId = "P", DatabaseId = "Db" }, isCached = true };

            // isCached is outside the serialized members, so the copy has false although the
            // source has true.
            StarDim copy = CloneFunction.CloneInstance(dim);

            Assert.NotSame(dim, copy);
            // DimId is a new object in the copy and equal by value to the source's.
            Assert.NotSame(dim.DimId, copy.DimId);
            Assert.Equal("Product", copy.Caption);
            Assert.True(copy.DimId.Equals(dim.DimId));
            Assert.False(copy.isCached);
        }

        [Fact]
        public void AnalysisOptionsEqualAClone()
        {
            var options = new StarAnalysisOptions
            {
                Decimals = 2,
                TopElementColor = new ArgbColor(1, 1, 1),
                BaseElementColor = new ArgbColor(2, 2, 2),
                SlicerColorBorder = new ArgbColor(3, 3, 3),
                SlicerColorSync = new ArgbColor(4, 4, 4),
                SlicerColorMultiselect = new ArgbColor(5, 5, 5),
                SlicerColorDefaultBg = new ArgbColor(6, 6, 6),
                SlicerColorDefaultFg = new ArgbColor(7, 7, 7)
            };
            // DataOptions is a list that the clone must carry over for the first Equals to hold.
            options.DataOptions.Add(StarAnalysisOptions.EPLanravanDataOption.Cumulate);

            StarAnalysisOptions copy = CloneFunction.CloneInstance(options);

            Assert.True(options.Equals(copy));
            copy.Decimals = 3;
            // Changing Decimals alone is enough to make the two options unequal.
            Assert.False(options.Equals(copy));
        }

        [Fact]
        public void PageObjectsKeepTheirKindThroughACopy()
        {
            var objects = new System.Collections.Generic.List<PresBaseObj>
            {
                new GroupBoxBaseObj("Box", "U1", "Caption", 1, 2, 250, 125),
                new SingleFieldBaseObj("Field", "U2", "Value", 3, 4, 120, 25) { ResourceCaption = "Sales" },
                new ExcelBaseObj("Sheet", "U3", "Sheet", 5, 6, 300, 200) { ShowToolbar = false, CalcOnOpen = false }
            };

            // Each element comes back as its own subclass, keeping members the base type lacks,
            // such as ResourceCaption, ShowToolbar and CalcOnOpen.
            var copy = CloneFunction.CloneInstance(objects);

            Assert.IsType<GroupBoxBaseObj>(copy[0]);
            Assert.Equal("Caption", copy[0].Text);
            Assert.Equal("Sales", Assert.IsType<SingleFieldBaseObj>(copy[1]).ResourceCaption);
            var sheet = Assert.IsType<ExcelBaseObj>(copy[2]);
            Assert.False(sheet.ShowToolbar);
            Assert.False(sheet.CalcOnOpen);
        }

        [Fact]
        public void AnalysisOptionsWithTheSameComboSettingsAreEqual()
        {
            var options = new StarAnalysisOptions
            {
                TopElementColor = new ArgbColor(1, 1, 1),
                BaseElementColor = new ArgbColor(2, 2, 2),
                SlicerColorBorder = new ArgbColor(3, 3, 3),
                SlicerColorSync = new ArgbColor(4, 4, 4),
                SlicerColorMultiselect = new ArgbColor(5, 5, 5),
                SlicerColorDefaultBg = new ArgbColor(6, 6, 6),
                SlicerColorDefaultFg = new ArgbColor(7, 7, 7),
                ComboElementSettings = new System.Collections.Generic.List<PresElementSetting> { new PresElementSetting { ElementID = "E1", DimCaption = "Product" } }
            };

            StarAnalysisOptions copy = CloneFunction.CloneInstance(options);

            Assert.True(options.Equals(copy));
            // Equals covers ComboElementSettings: changing one ElementID in the clone makes the
            // two unequal.
            Assert.True(options.EqualsOnlyComboCheck(copy));
            copy.ComboElementSettings[0].ElementID = "E2";
            Assert.False(options.Equals(copy));
        }

        [Fact]
        public void ASheetKeepsItsUidAndTextApart()
        {
            var sheet = new ExcelBaseObj("Sheet", "U3", "Caption", 5, 6, 300, 200);

            // U3 lands in Uid and Caption in Text, not swapped.
            Assert.Equal("U3", sheet.Uid);
            Assert.Equal("Caption", sheet.Text);
        }

        [Fact]
        public void ABatchOfServerActionsKeepsItsFlagAndItems()
        {
            var batch = new ServerActions { ServerMutiThreading = true };
            batch.Add(new ServerAction { ObjectUid = "T1" });

            byte[] bytes = CompressAndSerializer.Serialize(batch, CompressAndSerializer.ESerializerType.ProtoBuf);
            var back = (ServerActions)CompressAndSerializer.Deserialize<ServerActions>(bytes, out _, CompressAndSerializer.ESerializerType.ProtoBuf);
            // The same bytes also read back as a plain List<ServerAction>, whose items match the
            // batch's.
            var asList = (System.Collections.Generic.List<ServerAction>)CompressAndSerializer.Deserialize<System.Collections.Generic.List<ServerAction>>(bytes, out _, CompressAndSerializer.ESerializerType.ProtoBuf);

            // The batch keeps its ServerMutiThreading flag next to its items.
            Assert.True(back.ServerMutiThreading);
            Assert.Equal("T1", Assert.Single(back).ObjectUid);
            Assert.Equal("T1", Assert.Single(asList).ObjectUid);
        }
    }
}
