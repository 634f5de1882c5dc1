/*
 * Opens a star object's lanravan object away from the UI thread. It marks the page busy, registers
 * a reset event with the page, then on a pool thread either replays queued server actions or shows
 * the object, signals the event and clears the busy indicator. Also hands out a GUID string
 * created on demand.
 */
using GalmeVo.WPF.Presentation.Controls;
using VelnoNia.PresInterfaces;
using PrinoVia.Helpers;
using CalvoVia.Functions;
using CalvoVia.Server;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace GalmeVo.WPF.Presentation.MainPage
{
	public partial class StarObj : DependencyObject, IStarObj
	{
		private static readonly System.Collections.Generic.List<string> MemberNamesForCallEventListForSync = new System.Collections.Generic.List<string>(){

			"Checked",

			"Unchecked",

			"Selection"

		};

		/// <summary>
		/// Opens sobj on a pool thread and returns at once. Nothing happens unless sobj.LanravanObj
		/// is a StarLightLanravanObj.
		/// </summary>
		private void OpenAndDrawUnVisibleLanravanObj(StarObj sobj, bool buildinprogress = false)
		{
			if (sobj.LanravanObj is StarLightLanravanObj lanravanObj)
			{
				try
				{
					// Sets busy only when the page isn't already busy; a failure here is logged
					// and the open continues.
					if (!StarMainPage.isBusy2)
						StarMainPage.SetBusy("Showobj " + lanravanObj.Name);
				}
				catch (Exception e) {Logger.Log(e.Message); }
				// Added to the page's called threads before queuing; it is set once the build or
				// show call returns.
				var autoreset = new ManagedAutoResetEvent(false);
				StarMainPage.CalledThreads.Add(autoreset);
				StarMainPage.PerformanceInfo.Threads++;

				void DoOpenDraw(object b)

				{
					Funcs.SetCulture(StarMainPage.StarSettings.Culture);
					// When server actions are queued, they are replayed instead of a plain show.
					lanravanObj.BlockBuildObject = sobj.PendingServerActions != null && sobj.PendingServerActions.Count > 0;
					if (sobj.AllPowerInfos == null)
						sobj.AllPowerInfos = StarMainPage.GetAllPowerInfos(lanravanObj, out var error);
					var t = lanravanObj.LoadedAllPowerObject;
					sobj.BlockOpen = false;
					if (lanravanObj.BlockBuildObject)
					{
						lanravanObj.BlockBuildObject = false;
						// Copies, then clears the queue, so each queued action is replayed once.
						var sActions = new List<ServerAction>();
						if (sobj.PendingServerActions != null)
						{
							foreach (var sc in sobj.PendingServerActions)
								sActions.Add(sc);
							sobj.PendingServerActions.Clear();
						}

						StarMainPage.BuildActions.CallThem(sActions, sobj, null, "");
					}
					else
						StarMainPage.BuildActions.ShowLanravanObj("opendraw", buildinprogress, true, true, false, sobj, "");
					autoreset.Set();
					StarMainPage.ClearBusyIndicator("no source");
				}

				ThreadPool.QueueUserWorkItem(DoOpenDraw);
			}
		}

		public string AAGuid
		{
			get
			{
				// Created on the first read that finds it null.
				if (guid == null)
					guid = Guid.NewGuid().ToString();
				return guid;
			}
		}
	}
}
