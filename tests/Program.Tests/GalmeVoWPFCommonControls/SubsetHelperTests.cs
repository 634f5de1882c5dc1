/*
 * Tests SubsetHelper's list of slicer dims to show and two localized name properties. The
 * IStarHelper is a DispatchProxy whose Invoke answers GetDimsAndViews and GetDimFromDimId from two
 * dictionaries and throws NotSupportedException for any other member. Any other call the helper
 * makes therefore fails the test. The dictionaries are filled through the proxy object after
 * Create.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CalvoVia.AllPower;
using CalvoVia.MetaInfos;
using GalmeVo.WPF.CommonControls.Controls.Subset;
using GalmeVo.WPF.Localization;
using VelnoNia;
using Xunit;

namespace Program.Tests.GalmeVoWPFCommonControls
{
    public class SubsetHelperTests
    {
        /// <summary>Star helper that knows dims by master id and gives each dim with its views.</summary>
        public class StarHelperProxy : DispatchProxy
        {
            /// <summary>
            /// Keyed by DimId.MasterId; an unknown key makes the indexer throw
            /// KeyNotFoundException.
            /// </summary>
            public Dictionary<string, StarDim> Dims = new();
            public Dictionary<StarDim, StarDims> Views = new();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                switch (targetMethod.Name)
                {
                    case nameof(IStarHelper.GetDimsAndViews):
                        // Returns the dim together with its views; a dim with no entry here
                        // throws, so each dim the helper expands must be registered.
                        return Views[(StarDim)args[0]];
                    case nameof(IStarHelper.GetDimFromDimId):
                        return Dims[((DimId)args[0]).MasterId];
                    default:
                        throw new NotSupportedException(targetMethod.Name);
                }
            }
        }

        [Fact]
        public void SlicerDimsAreShownOnceWithTheirViewsAndDimlessSlicersGetTheirDimFromTheDataset()
        {
            var region = new StarDim { Caption = "Region", DimId = new DimId { MasterId = "12", ViewId = "v" } };
            var regionView = new StarDim { Caption = "Region view" };
            var time = new StarDim { Caption = "Time", DimId = new DimId { MasterId = "7" } };
            var starHelper = DispatchProxy.Create<IStarHelper, StarHelperProxy>();
            // Create returns the proxy typed as the interface; the cast through object reaches its
            // public dictionaries.
            var proxy = (StarHelperProxy)(object)starHelper;
            proxy.Dims["12"] = region;
            proxy.Views[region] = new StarDims { region, regionView };
            proxy.Views[time] = new StarDims { time };

            var allPowerResult = new AllPowerResult { StarDataset = new StarDataset { SlicerDimIds = new[] { region.DimId } } };
            var helper = new SubsetHelper(starHelper, allPowerResult);

            // This element has no Dim. Because the proxy knows only MasterId "12", the DimId the
            // helper builds from this element must carry MasterId "12" to resolve to region.
            var dimless = new StarElement { ID = "12.345", ViewId = "v" };
            var slicers = new[] { new StarElement { Dim = time }, new StarElement { Dim = time }, dimless };
            var shown = helper.InitializeSlicerDimsToBeShown(slicers).Result;

            // Worked case: the two time slicers give time once, since Views[time] is { time }. The
            // dimless slicer, now resolved to region, adds region and regionView. The list follows
            // slicer order.
            Assert.Equal(new[] { time, region, regionView }, shown);
            Assert.Same(region, dimless.Dim);
            // A null slicer list gives an empty result, not null.
            Assert.Empty(helper.InitializeSlicerDimsToBeShown(null).Result);
        }

        [Fact]
        public void NamedSubsetWithoutRestrictionShowsNoneText()
        {
            var restriction = new StarSubsetElementRestriction { SubsetElementRestriction = EStarSubsetElementRestriction.None };
            // Comparing with the localized text for the key keeps the test valid in any UI
            // language; NotEmpty rules out both sides being empty.
            Assert.Equal("EStarSubsetElementRestriction.None".GetLocalized(), restriction.SubsetElementRestrictionName);
            Assert.NotEmpty(restriction.SubsetElementRestrictionName);
        }

        [Fact]
        public void NamedSubsetElementAppendedByTheDesignerShowsSelfText()
        {
            var spec = new ElementSpec { SubsetElementSpec = EStarSubsetElementSpec.OrdinaryElement };
            // OrdinaryElement is shown with the Self text, not a text of its own.
            Assert.Equal("EStarSubsetElementSpec.Self".GetLocalized(), spec.SubsetElementSpecName);
            Assert.NotEmpty(spec.SubsetElementSpecName);
        }
    }
}
