using GalmeVo.WPF.Localization;
using VelnoNia;
using PrinoVia.Helpers;
using CalvoVia.Controls;
using CalvoVia.Functions;
using CalvoVia.Project;
using System;
using System.IO;
using System.Threading.Tasks;
using Unity;

namespace GalmeVo.WPF.Helpers
{
    /// <summary>
    /// Mirrors a local file to the server repository and back, over the session's connector. There
    /// the file lies under its sub-repository path and name, in the repository of the user, or in
    /// the shared one when no user id is given.
    /// </summary>
    public static class RepositoryFileHelper
    {
        /// <summary>
        /// Sends the local file to the repository.
        /// </summary>
        /// <returns>An empty string on success, else the error text.</returns>
        public static async Task<string> SendFileToRepository(string filePathIn, string userIdIn, string subRepIn, string fileNameIn)
        {
            if (!File.Exists(filePathIn))
            {
                return String.Format("FileNotFound".GetLocalized(), filePathIn);
            }

            try
            {
                byte[] bytes = File.ReadAllBytes(filePathIn);
                byte[] serializedBytes = CompressAndSerializer.Serialize(bytes, CompressAndSerializer.ESerializerType.Binary);

                var wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
                var serverResult = await wcfConnector.WriteRepositoryFileAsync(null, Path.Combine(subRepIn ?? "", fileNameIn),
                    ExcelBaseObj.EDocumentType.File, "", userIdIn ?? "", serializedBytes);
                if (serverResult == EServerResult.Ok)
                {
                    return "";
                }

                return String.Format("{0}: {1}", "ErrorWritingToRepository".GetLocalized(), CalvoVia.Functions.EnumUtils.FirstName(serverResult));
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// Fetches the file from the repository and writes it to the local path. When the fetch
        /// fails, the local file stays as it is.
        /// </summary>
        /// <returns>An empty string on success, else the error text.</returns>
        public static async Task<string> GetFileFromRepository(string fileNameIn, string userIdIn, string subRepIn, string filePathIn)
        {
            var repositoryPath = Path.Combine(subRepIn ?? "", fileNameIn);
            try
            {
                var wcfConnector = WcfStaticInstances.Container.Resolve<IWcfConnector>();
                var serverData = await wcfConnector.ReadRepositoryFileAsync(repositoryPath, string.IsNullOrEmpty(userIdIn));
                if (serverData == null || serverData.ServerResult != EServerResult.Ok || serverData.Data == null)
                {
                    return serverData?.ErrorList != null && serverData.ErrorList.Length > 0
                        ? String.Join(Environment.NewLine, serverData.ErrorList)
                        : String.Format("FileNotFound".GetLocalized(), repositoryPath);
                }

                Directory.CreateDirectory(Path.GetDirectoryName(filePathIn));
                File.WriteAllBytes(filePathIn, serverData.Data);
                return "";
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return ex.Message;
            }
        }
    }
}
