/*
 * Keeps three bounded in-memory queues (traffic capped at 50, info at 1000, errors at 100), each
 * created on first use, and writes to log4net at the same time. Extension methods on any object
 * pick the route: LogTraffic records traffic and then hands the object on to Log, Log sends
 * exceptions to both the error and info queues, and LogError sends text to the error queue only.
 * Writers share Locker, and events are raised while it is held, so handlers run inside the lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using PrinoVia.Models;
using log4net;
using log4net.Config;

namespace PrinoVia.Helpers
{
    public static class Logger
    {
		#region DataLoad
		public delegate void TrafficOccuredEvent();

        private static LimitedQueue<InfoLogItem>? trafficLogQueue;
        /// <summary>
        /// Created on first access with a cap of 50; LogTraffic reaches it while holding Locker.
        /// </summary>
        private static LimitedQueue<InfoLogItem> TrafficLogQueue
        {
            get
            {
                if (trafficLogQueue == null)
                {
                    trafficLogQueue = new LimitedQueue<InfoLogItem>(50);
                }
                return trafficLogQueue;
            }
        }

        public static InfoLogItem[] TrafficLogArray => TrafficLogQueue.ToArray();

		public static event TrafficOccuredEvent? TrafficOccured;

        /// <summary>
        /// Holds Locker for the whole call and then calls Log, which takes the same lock again; C#
        /// locks are reentrant on one thread, so this does not block. Null objects are ignored.
        /// </summary>
        public static void LogTraffic(this object pmObj)
        {
            lock (Locker)
            {
                if (pmObj != null)
                {
                    var rtLogText = pmObj.ToString();
                    TrafficLogQueue!.Enqueue(new (rtLogText!));
                    TrafficOccured?.Invoke();
                    // The item therefore ends up in the traffic queue, the info queue and log4net.
                    pmObj!.Log();
                }
            }
        }
		#endregion

        // Global Objects
        private static readonly ILog _log4Net = LogManager.GetLogger(typeof(Logger));
		private static readonly object Locker = new object();

		#region DataLoad

		/// <summary>
		/// Handlers get null for exceptions and for non-string errors, and get the text only when
		/// LogError receives a string.
		/// </summary>
		public static event ErrorOccuredEvent? ErrorOccured;
		public delegate void ErrorOccuredEvent(string pmErrorText);
		

		public delegate void InfoOccuredEvent();
		public static event InfoOccuredEvent? InfoOccured;
		public delegate void InfoToDisplay(string pmInfo);
		public static event InfoToDisplay? OnInfoToDisplayed;

		
		private static LimitedQueue<InfoLogItem>? infoLogQueue;
		public static LimitedQueue<InfoLogItem> InfoLogQueue
		{
			get
			{
				lock (Locker)
				{
					if (infoLogQueue == null)
					{
						infoLogQueue = new LimitedQueue<InfoLogItem>(1000);
					}
					return infoLogQueue;
				}
			}
		}
		/// <summary>
		/// Changing Limit does not trim existing items; the queue shrinks only on the next Enqueue,
		/// which dequeues until Count is below the limit. A limit of 0 or less makes Enqueue drop
		/// every new item.
		/// </summary>
		public static int MaxRowsInfoLog
		{
			get
			{
				return InfoLogQueue.Limit;
			}
			set
			{
				InfoLogQueue.Limit = value;
			}
		}
		private static LimitedQueue<ErrorLogItem>? exceptionLogQueue;
		public static LimitedQueue<ErrorLogItem> ExceptionLogQueue
		{
			get
			{
				lock (Locker)
				{
					if (exceptionLogQueue == null)
					{
						exceptionLogQueue = new LimitedQueue<ErrorLogItem>(100);
					}
					return exceptionLogQueue;
				}
			}
		}
		/// <summary>
		/// Reports the newest error, because ToArray lists oldest first. If Message is empty only
		/// Details is returned, otherwise Message and Details are joined by a newline. Example:
		/// LogError("x") stores Message "" and Details "x", so Error is "x".
		/// </summary>
		public static string Error
		{
			get
			{
				if (ErrorCount > 0)
				{
					ErrorLogItem[] items = Logger.ExceptionLogQueue.ToArray();
					if (string.IsNullOrEmpty(items[items.Length - 1].Message))
					{
						return items[items.Length - 1].Details ?? "";
					}
					else return items[items.Length -1].Message + "\n" + items[items.Length - 1].Details;
				}
				return "";
			}
		}

		
		public static string? WcfMessage { get; set; }

        public static bool DoLogDebugExtended { get; set; }

        public static int InfoCount => InfoLogQueue.Count;
        public static InfoLogItem[] DisplayInfoLogItems => InfoLogQueue.ToArray();
        

        public static int ErrorCount => ExceptionLogQueue.Count;
        public static List<ErrorDisplayItem>? DisplayErrorLogItems
        {
            get
            {
                lock (Locker)
                {
                    // Returns an empty list, not null, when there are no errors.
                    List<ErrorDisplayItem>? rtList = new ();
                    if (ErrorCount > 0)
                    {
                        foreach (ErrorLogItem? item in ExceptionLogQueue)
                        {
                            rtList.Add(new ErrorDisplayItem(item));
                        }
                    }
                    return rtList;
                }
            }
        }
        public static void Log(this object pmObj)
        {
            lock (Locker)
            {
                if (pmObj != null)
                {
                    // Exceptions are logged at Fatal level and raise ErrorOccured with null, then
                    // return early, so InfoOccured and OnInfoToDisplayed are not raised.
                    if (pmObj is Exception ex)
                    {
                        ExceptionLogQueue.Enqueue(new ErrorLogItem(DateTime.Now, ex.Message, ex.ToString()));
                        InfoLogQueue.Enqueue(new InfoLogItem(ex.Message));
                        _log4Net.Fatal(ex.ToString());
                        ErrorOccured?.Invoke(null);
                        return;
                    }
                    var info = pmObj.ToString();
                    InfoLogQueue.Enqueue(new InfoLogItem(info!));
                    _log4Net.Info(info);
                    InfoOccured?.Invoke();
                    OnInfoToDisplayed?.Invoke(info);
                }
            }
        }
        /// <summary>
        /// Stores the text as Details with an empty Message and does not touch the info queue.
        /// </summary>
        public static void LogError(this object pmObj)
        {
            lock (Locker)
            {
                if (pmObj != null)
                {
                    ExceptionLogQueue.Enqueue(new ErrorLogItem(DateTime.Now, "", pmObj.ToString()!));
                    _log4Net.Error(pmObj.ToString());
                    if (pmObj is string pmText)
                    {
                        ErrorOccured?.Invoke(pmText);
                        return;
                    }
                    ErrorOccured?.Invoke(null);
                }
            }
        }

        /// <summary>
        /// Writes only to log4net, with no queue or event, and only while DoLogDebugExtended is
        /// true.
        /// </summary>
        public static void LogDebugExtended(this object pmObj)
        {
            if (DoLogDebugExtended)
            {
                _log4Net.Debug(pmObj.ToString());
            }
        }
        public static void LogDebug(this object pmObj) => _log4Net.Debug(pmObj.ToString());
        public static void LogInfo(this object pmObj) => _log4Net.Info(pmObj.ToString());
        public static void LogWarning(this object pmObj) => _log4Net.Warn(pmObj.ToString());
        /// <summary>
        /// These empty only the in-memory queues; log4net output is left as it is.
        /// </summary>
        public static void ClearErrorLog() => ExceptionLogQueue.Clear();
        public static void ClearInfoLog() => InfoLogQueue.Clear();
        #endregion DataLoad        
    }
}
