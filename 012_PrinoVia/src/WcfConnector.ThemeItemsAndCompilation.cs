/*
 * Connects this side to the server's WCF service: it builds the HTTPS client, compiles code,
 * fetches data and theme items, and runs server actions. Most calls go through the shared
 * rtTalveTroWcfServiceClient together with rtSessionInfos, so CreateHttpsClient must have set the
 * client before those calls can succeed. Nearly every method catches exceptions, logs them and
 * returns null, false or a fallback value instead of throwing, so callers must treat null as
 * failure. GetAllPowerMultiDocAsync also updates shared timing counters, LastAllPowerResult and
 * rtLastErrorString, while the static CallGetDocumentAsync runs an action in-process through
 * IWcfServerFunctions rather than over the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Threading;
using VelnoNia;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using PrinoVia.Models;
using PrinoVia.TalveTroWcf;
using CalvoVia;
using CalvoVia.AllPower;
using CalvoVia.Functions;
using CalvoVia.Project;
using CalvoVia.Server;
using CalvoVia.Themes;

namespace PrinoVia
{
	public partial class WcfConnector : IWcfConnector
	{
        /// <summary>
        /// returns the theme item types supported for wcf
        /// </summary>
        private static List<ELanravanThemeItemType> GetThemeItemTypes()
        {
            // A new list is built on every call, so callers may change the returned list without
            // affecting later calls; the catch returns null only if building the list throws.
            try
            {
                List<ELanravanThemeItemType> themeTypes = new List<ELanravanThemeItemType>()
                {
                    ELanravanThemeItemType.HeaderText,
                    ELanravanThemeItemType.HtmlControl,
                    ELanravanThemeItemType.LastEdited,
                    ELanravanThemeItemType.VarSelector,
                    ELanravanThemeItemType.HtmlTextUrl,
                    ELanravanThemeItemType.SelrerixFile,
                    ELanravanThemeItemType.CommonMenu,
                    ELanravanThemeItemType.SelrerixFileCsv,
                    ELanravanThemeItemType.SelrerixFileXls,
                    ELanravanThemeItemType.ServerSwitch,
                    ELanravanThemeItemType.SelectResultTag,
                    ELanravanThemeItemType.SelectPickList,
                    ELanravanThemeItemType.SelectResultText,
                    ELanravanThemeItemType.SelectResultColorText,
                    ELanravanThemeItemType.LanravanSelectEntry,
                    ELanravanThemeItemType.LanravanSelect,
                    ELanravanThemeItemType.Picture,
                    ELanravanThemeItemType.ActionButton,
                    ELanravanThemeItemType.Video,
                    ELanravanThemeItemType.LanravanProgramPage,
                    ELanravanThemeItemType.ConditionalFormated,
                    ELanravanThemeItemType.Video,
                    ELanravanThemeItemType.ConditionalStatusColor,
                    ELanravanThemeItemType.ConditionalActions,
                    ELanravanThemeItemType.HtmlTextFile,
                    ELanravanThemeItemType.DiaShow,
                    ELanravanThemeItemType.TableControl,
                    ELanravanThemeItemType.ChartControl,
                    ELanravanThemeItemType.SubHeaderText
                };
                return themeTypes;

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }



		/// <summary>
		/// return presResource type for specific type of LanravanThemeItem
		/// </summary>
		private EPresResourceType PresResourceType(LanravanThemeItem pmLanravanThemeItem)
		{
			// Only the listed item types get their own resource type. Every other type, for
			// example ActionButton or CommonMenu, falls to the default and maps to HtmlControl.
			try
			{
				switch (pmLanravanThemeItem.Type)
				{
					case ELanravanThemeItemType.HeaderText:
					{
						return EPresResourceType.HeaderText;
					}
					case ELanravanThemeItemType.HtmlControl:
					{
						return EPresResourceType.HtmlControl;
					}
                    case ELanravanThemeItemType.Picture:
					{
						return EPresResourceType.PictureAp;
					}
                    case ELanravanThemeItemType.DiaShow:
                    {
                        return EPresResourceType.Diashow;
                    }
                    case ELanravanThemeItemType.Video:
                    {
                        return EPresResourceType.VideoAp;
                    }
					case ELanravanThemeItemType.LanravanProgramPage:
					{
						return EPresResourceType.LanravanProgramPage;
					}
                    case ELanravanThemeItemType.ServerSwitch:
                    {
                        return EPresResourceType.ServerSwitch;
                    }
                    case ELanravanThemeItemType.VarSelector:
                    {
                        return EPresResourceType.VarSelector;
                    }
                    case ELanravanThemeItemType.LastEdited:
                    {
                        return EPresResourceType.LastEdited;
                    }
                    case ELanravanThemeItemType.SelectResultTag:
                    {
                        return EPresResourceType.SelectResultTag;
                    }
                    case ELanravanThemeItemType.SelectPickList:
                    {
                        return EPresResourceType.SelectPickList;
                    }
                    case ELanravanThemeItemType.SelectResultText:
                    {
                        return EPresResourceType.SelectResultText;
                    }
                    case ELanravanThemeItemType.SelectResultColorText:
                    {
                        return EPresResourceType.SelectResultColorText;
                    }
                    case ELanravanThemeItemType.LanravanSelectEntry:
                    {
                        return EPresResourceType.LanravanSelectEntry;
                    }
					default:
						return EPresResourceType.HtmlControl;
				}
			}
			catch (Exception ex)
			{
				// A null item makes reading Type throw, and this catch then returns HeaderText,
				// which differs from the HtmlControl default for unlisted types.
				Logger.Log(ex);
				return EPresResourceType.HeaderText;
			}
		}

		[PublicAPI]
		public async Task<ServerData> CompileAssembly(bool save, string code, string pageName, string projectName)
		{

			try
			{
				// Forwards to the service overload that also takes the project name; any failure
				// is logged and the method returns null.
				return await rtTalveTroWcfServiceClient.CompileAssemblyWithProjectNameAsync(rtSessionInfos, save, code, pageName, projectName);
			}
			catch (Exception ex)
			{
				Logger.Log(ex);
			}

			return null;

		}

		[PublicAPI]
		public async Task<ServerData> CompileAssembly(bool save, string code, string pageName)
		{

			try
			{
				// Same as the overload above but without a project name, so it uses the service
				// call that takes only the page name.
				return await rtTalveTroWcfServiceClient.CompileAssemblyAsync(rtSessionInfos, save, code, pageName);
			}
			catch (Exception ex)
			{
				Logger.Log(ex);
			}

			return null;

		}
		[UsedImplicitly]
		public async Task<ServerData> CallLanravanDataAsync(string dbidIn, string cubenameIn, int optionIn, int yearoffsetIn, string[] elementsIn)
		{
			try
			{
				// The service takes a List, so the array is copied into one; a null elementsIn
				// makes this constructor throw, which ends in the catch and a null result.
				var collectionIn = new List<string>(elementsIn);
				var serverData = await rtTalveTroWcfServiceClient.LanravanDataAsync(rtSessionInfos, dbidIn, cubenameIn, optionIn, yearoffsetIn, collectionIn);
				return serverData;

			}
			catch (Exception ex)
			{
				Logger.Log(ex);
			}
			return null;
		}

        [PublicAPI]
        public async Task<LanravanThemeItem> GetThemeItemAsync(string resourceId)
        {
            // Requests the resource as SimpleText with the boolean flag set to true, passing the
            // given resource id.
            ServerData serverData = await CallGetDocumentAsync(ELanravanThemeItemType.SimpleText, true, resourceId);

            // The property pattern also rejects a null serverData, so a failed call falls through
            // to return null.
            if (serverData is { ServerResult: EServerResult.OkDataFollowedByDataList })
            {
                int errorCode;
                // get LanravanTheme:
                LanravanThemeItem lanravanThemeItem = CompressAndSerializer.Deserialize<AllPowerResult>(serverData.Data, out errorCode, serverData.SerializerTypeResult) as LanravanThemeItem;

                // The as-cast yields null when the payload is not a LanravanThemeItem, so null
                // here can mean either a bad payload or a non-OK server result.
                return lanravanThemeItem;
            }

            return null;
        }


        /// <summary>
        /// Unlike the other calls, this runs the load action locally through wcfServerFunktions
        /// instead of over the WCF client. The action carries the theme's resource, group and user
        /// ids and its rights, plus the requested ResourceId.
        /// </summary>
        private static async Task<ServerData> CallGetDocumentAsync(ELanravanThemeItemType resourceType, LanravanTheme lanravanTheme, string ResourceId, IWcfServerFunctions wcfServerFunktions)
		{
            try
            {
                DateTime start = DateTime.Now;

                ServerAction serverAction = new ServerAction
                {
                    ActionType = EActionType.LoadResourceMitInterface,
                    ObjectUid = "",
                    ResType = resourceType,
                    BoolParam1 = true,
                    StringParam2 = lanravanTheme.ResourceId,
                    StringParam3 = lanravanTheme.GroupId,
                    StringParam4 = lanravanTheme.UserId,
                    StringParam5 = ResourceId,
                    UserRights = lanravanTheme.UserRights
                };

                Funcs.SetCulture(wcfServerFunktions.StarMainPage.StarSettings.Culture);
                var serverActions = new List<ServerAction>();
                // The call runs to completion before the result is built, because the output is
                // read afterwards from StarMainPage's export properties rather than returned by
                // the call.
                wcfServerFunktions.CallExecuteSeverAction("", serverAction, null, null, serverActions, true);

                // The result always reports OkDataFollowedByDataList and leaves Data unset; the
                // bytes come only through DataList, and the names through StringResults.
                var serverData = new ServerData
                {
                    ServerResult = EServerResult.OkDataFollowedByDataList,
                    DataList = wcfServerFunktions.StarMainPage.ExportFilesInBytes,
                    StringResults = wcfServerFunktions.StarMainPage.ExportFileNames
                };

                return serverData;

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }

            return null;
        }







		private async Task<bool> CreateHttpsClient(EndpointAddress pmMyEndpointAddress, bool forceNtlmIn)
		{
			try
			{
				// Open and close time out after 10 seconds and send uses rtRemotingTimeout. Buffer
				// and message limits are int.MaxValue (2,147,483,647 bytes), so large payloads are
				// not rejected by size.
				BasicHttpsBinding myBasicHttpBinding = new BasicHttpsBinding
				{
					OpenTimeout = new TimeSpan(0, 0, 10),
					CloseTimeout = new TimeSpan(0, 0, 10),
					SendTimeout = rtRemotingTimeout,
					MaxBufferSize = int.MaxValue,
					MaxReceivedMessageSize = int.MaxValue,
					Security =
					{
						Mode = BasicHttpsSecurityMode.Transport
					}
				};
				// With both name and password empty, NTLM is used with
				// Transport mode. Otherwise Transport mode is kept and forceNtlmIn
				// chooses NTLM over Basic.
				if (string.IsNullOrEmpty(rtName) && string.IsNullOrEmpty(rtPwd))
				{
					// no username password -> try with windows authentication
					myBasicHttpBinding.Security.Mode = BasicHttpsSecurityMode.Transport;
					myBasicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Ntlm;
				}
				else
				{
					// With a name or password present, forceNtlmIn picks NTLM; otherwise Basic
					// authentication sends the stored name and password.
					if (forceNtlmIn)
						myBasicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Ntlm;
					else
						myBasicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Basic;
				}

				// This replaces the shared client that every other call in this class uses, and
				// inClosing is cleared for the new instance.
				rtTalveTroWcfServiceClient = new TalveTroWCFServiceClient(myBasicHttpBinding, pmMyEndpointAddress);
				inClosing = false;
				// The stored name and password are copied even when they are empty, as in the NTLM
				// path; the null check guards against a client without a credentials object.
				if (null != rtTalveTroWcfServiceClient.ClientCredentials)
				{
					rtTalveTroWcfServiceClient.ClientCredentials.UserName.UserName = rtName;
					rtTalveTroWcfServiceClient.ClientCredentials.UserName.Password = rtPwd;
				}

				// ServicePointManager is static, so this setting applies to the whole process and
				// not only to this client.
				ServicePointManager.CheckCertificateRevocationList = false;


				// Constructing the client does not contact the server, so true means only that the
				// client was built; connection errors appear on the first real call.
				return true;
			}
			catch (Exception ex)
			{
				Logger.Log(ex);
			}
			return false;
		}


		public delegate void NewMessage();

		/// <summary>
		/// These public static fields can be changed by any code at run time; they give the lower
		/// and upper bounds for the info log row count.
		/// </summary>
		public static int MaxRowsInfoLogMinimum = 10;
		public static int MaxRowsInfoLogMaximum = 10000;

        /// <summary>
        /// gets all power Results for all files specified in pmLanravanThemeItem.AllPowerTexts
        /// </summary>
        public async Task<List<AllPowerResult>> GetAllPowerMultiDocAsync(LanravanThemeItem pmLanravanThemeItem, CancellationToken token)
        {
            try
            {
                // Checking before the infos are built lets an already-cancelled request return
                // null without any server traffic.
                token.ThrowIfCancellationRequested();

                var lcAllPowerInfos = CreateAllPowerInfos(pmLanravanThemeItem, false);

                LogTraffic("Awaiting GetData '" + pmLanravanThemeItem.Caption + "'...", false);

                DateTime start = DateTime.Now;

                // The token given to Task.Run only stops the delegate from starting; once the
                // service call is running it is not cancelled, so the check after the await
                // discards its result instead.
                ServerData serverData = await Task.Run(() => rtTalveTroWcfServiceClient.OpenAllPowerObjectAsync(rtSessionInfos, lcAllPowerInfos), token);

                TimeSpan timeSpan = DateTime.Now - start;

                token.ThrowIfCancellationRequested();

                LogTraffic("GetData finished after " + timeSpan.TotalSeconds.ToString("F") + " sec", false);

                // measure time:
                rtGetDataCalls = rtGetDataCalls + 1;
                rtGetDataTotalTime = rtGetDataTotalTime + timeSpan;
                // The counters add up across all calls on this instance. For example, calls taking
                // 1.5 s and 2.25 s give 2 calls and "3.75" sec total under a culture that shows
                // two decimals for "F".
                LogTraffic(rtGetDataCalls + " GetData calls , " + rtGetDataTotalTime.TotalSeconds.ToString("F") + " sec total Getdata time", true);

                var allPowerResultList = new List<AllPowerResult>();


                // A single result in Data is added first, so when both Data and DataList are
                // present the list holds that result followed by the DataList entries.
                if (serverData?.Data is not null)
                {
                    token.ThrowIfCancellationRequested();

                    int errorCode;

                    // The pattern match adds the single result only when it deserializes to an
                    // AllPowerResult; the error code is not checked.
                    if (CompressAndSerializer.Deserialize<AllPowerResult>(serverData.Data, out errorCode, CompressAndSerializer.ESerializerType.ProtoSerializer) is AllPowerResult singleAllPowerResult)
                    {
                        allPowerResultList.Add(singleAllPowerResult);
                    }
                }

                if (serverData?.DataList is not null)
                {
                    foreach (var bytResult in serverData.DataList)
                    {
                        token.ThrowIfCancellationRequested();

                        // Here the as-cast result is added even when it is null, so the returned
                        // list may contain null entries.
                        var singleResult = CompressAndSerializer.Deserialize<AllPowerResult>(bytResult, out int _, CompressAndSerializer.ESerializerType.ProtoSerializer) as AllPowerResult;

                        allPowerResultList.Add(singleResult);
                    }
                }
                else if (serverData?.ErrorList?.Length > 0)
                {
                    // Errors are looked at only when DataList is null, and only the first entry is
                    // searched. Example: "x Cube not available: Sales [5]" is cut to "Cube not
                    // available: Sales ", ending just before "[". Without a "[" nothing is logged
                    // or stored.
                    const string keyStr = "Cube not available";
                    int i = serverData.ErrorList[0].IndexOf(keyStr, StringComparison.Ordinal);
                    if (i > -1)
                    {
                        string errMessage = serverData.ErrorList[0].Substring(i);
                        int k = errMessage.IndexOf("[", StringComparison.Ordinal);
                        if (k > -1)
                        {
                            errMessage = errMessage.Substring(0, k);
                            Logger.LogError(errMessage);
                            rtLastErrorString = errMessage;
                        }

                    }


                }

                // Only the first result's ServerResult decides whether LastAllPowerResult is
                // updated; later entries are not checked.
                if (allPowerResultList.Count > 0 && allPowerResultList[0].ServerResult == EServerResult.OkDataFollowedByDataList)
                {
                    Logger.LogDebug("GetAllPowerMultiDocAsync set LastAllPowerResult");

                    LastAllPowerResult = ProtobufHelper.Clone(allPowerResultList[0]);


                }

                return allPowerResultList;

            }
            catch (OperationCanceledException)
            {
                // Cancellation returns null without logging, so a null result can mean
                // cancellation as well as failure.
                return null;
            }
            catch (Exception ex)
            {
                // An inner exception with a message is stored in rtLastErrorString without being
                // logged. Any other exception is logged, and rtLastErrorString stays unchanged.
                if (ex.InnerException is not null && !string.IsNullOrEmpty(ex.InnerException.Message))
                {
                    rtLastErrorString = ex.InnerException.Message;
                }
                else
                {
                    Logger.Log(ex);
                }
            }
            return null;
        }

        public async Task<ServerData> GetServerDataByServerActionAsync(ServerAction serverAction)
        {
            try
            {
                // change serverAction -> bytes
                var data = CompressAndSerializer.Serialize(serverAction);

                LogTraffic(string.Format("Awaiting ExecuteServerAction '{0}'...", serverAction.ActionType), false);
                DateTime start = DateTime.Now;

                // The action is serialized with CompressAndSerializer's default settings and sent
                // as bytes along with the session info; on failure the method logs the error and
                // returns null.
                ServerData serverData = await rtTalveTroWcfServiceClient.ExecuteServerActionAsync(rtSessionInfos, data);

                TimeSpan timeSpan = DateTime.Now - start;

                LogTraffic(string.Format("ExecuteServerAction finished after {0} sec", timeSpan.TotalSeconds.ToString("F")), true);
                return serverData;

            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }




        public async Task GetAllUserFavoritesFromWcfServer(string projectName, Action<string> dialogWindowDelegate)
        {

            try
            {
                // collect favorites from all starSetting UserSettings
                var favoritePages = new List<string>();
                // Project favorites become "project:page" in upper case; for example, project
                // "Sales" and page "Overview" give "SALES:OVERVIEW". Favorites for all projects
                // are added unchanged.
                if (StarSettings.UserSettings is not null)
                {
                    // FavoritePages is not null-checked here, so a null list throws inside the try
                    // and is reported through the catch.
                    foreach (string page in StarSettings.UserSettings?.FavoritePages)
                    {
                        string pageSet = string.Format("{0}:{1}", projectName, page);
                        favoritePages.Add(pageSet.ToUpper());
                    }

                    if (StarSettings.UserSettings?.FavoritePagesForAllProjects is not null)
                    {
                        foreach (string page in StarSettings.UserSettings?.FavoritePagesForAllProjects)
                        {
                            favoritePages.Add(page);
                        }
                    }

                }

                // Favorites carries the merged list; ElementFavorites is null when UserSettings is
                // null.
                var serverAction = new ServerAction
                {
                    ActionType = EActionType.ReadWriteUserFavorites,
                    Favorites = favoritePages,
                    ElementFavorites = StarSettings.UserSettings?.ElementFavorites
                };

            }
            catch (Exception ex)
            {
                var cerrorWriteUserFavorites = string.Format("ErrorWriteUserFavorites", ex);
                // Failures are passed to dialogWindowDelegate rather than thrown or logged.
                dialogWindowDelegate(cerrorWriteUserFavorites);


            }

        }

    }

}
