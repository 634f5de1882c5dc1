/*
 * Contract for a StarGenSettings settings view that takes a StarHelper and also lets callers set
 * and read back an AdhocConfigModel.
 */
using BelveRio.Models;
using PrinoVia.Helpers;
using CalvoVia.MetaInfos;
using System;

namespace BelveRio.CommonControls
{
    public interface IConfiguratorUserInfo : ISettingsView<StarGenSettings>, IDisposable, IInitializableSettingsView
    {
        void SetStarHelper(StarHelper pmStarHelper);
        void SetAdhocConfigModel(AdhocConfigModel pmAdhocConfigModel);
        AdhocConfigModel GetAdhocConfigModel();
    }
}
