using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Filter;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace BelveRio.Helpers
{
    /// <summary>
    /// Changes the root logger of the default log4net repository at runtime. Every method casts the
    /// repository to Hierarchy, so it has to be the standard hierarchical repository.
    /// </summary>
    public static class Log4NetUtils
    {
        /// <summary>
        /// Add appender
        /// </summary>
        /// <param name="appender"></param>
        /// <param name="checkIfExists">check if appender with the same name already exists</param>
        public static void AddAppender(IAppender appender, bool checkIfExists)
        {
            if (appender == null)
            {
                throw new ArgumentNullException("appender");
            }
            // The duplicate check only looks up the name among the root logger's appenders.
            // Appenders attached to other loggers are not seen.
            if (checkIfExists && GetAppender(appender.Name) != null)
            {
                return;
            }
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            var root = hierarchy.Root;
            root.AddAppender(appender);
            // Marks the repository as configured, so that appenders added only in code are treated
            // like a loaded configuration.
            root.Repository.Configured = true;
        }

        /// <summary>
        /// Remove appender
        /// </summary>
        public static void DeleteAppender(IAppender appender)
        {
            if (appender == null)
            {
                throw new ArgumentNullException("appender");
            }
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            // Removing an appender that is not attached to the root logger does nothing and does
            // not throw.
            if (hierarchy != null && hierarchy.Root.Appenders.Contains(appender))
            {
                hierarchy.Root.RemoveAppender(appender);
            }
        }

        /// <summary>
        /// Retrieves an appender by name
        /// </summary>
        public static IAppender? GetAppender(string name)
        {
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            var root = hierarchy.Root;
            return root.GetAppender(name);
        }

        /// <summary>
        /// Get an appenders level.
        /// </summary>
        public static Level GetEffectiveAppenderLevel(AppenderSkeleton appender)
        {
            var level = appender.Threshold;
            // A null Threshold means the appender sets no cutoff of its own, so the root logger's
            // effective level decides.
            if (level != null)
            {
                return level;
            }
            var hierarchy = (Hierarchy)LogManager.GetRepository();
            return hierarchy.Root.EffectiveLevel;
        }

        /// <summary>
        /// Create a file appender, optionally filtered by a property value.
        /// </summary>
        /// <param name="filterProperty">Adds a filter if you need to filter on a property in ThreadContext or GlobalContext</param>
        /// <param name="filterItem">If the filtering property isnt null then you must set this property to set a filter item value</param>
        public static FileAppender CreateNewFileAppender(string filename, string? filterProperty, string? filterItem)
        {
            // MinimalLock opens and closes the file on each write, so other processes can read or
            // append to it in between. AppendToFile keeps the entries of earlier runs.
            var appender = new FileAppender
            {
                AppendToFile = true,
                LockingModel = new FileAppender.MinimalLock(),
                File = filename
            };

            var layout = new PatternLayout
            {
                ConversionPattern = "%date; [%thread] %-5level S:%property{SessionID} U:%property{Username} - %message%newline"
            };
            // log4net needs ActivateOptions on the layout, the filters and the appender before
            // they are used. Without it the pattern is not applied.
            layout.ActivateOptions();
            appender.Layout = layout;

            // Both values must be non-empty to get a filter. If either is null or empty, every
            // event is written to the file.
            if (!string.IsNullOrEmpty(filterProperty) && !string.IsNullOrEmpty(filterItem))
            {
                var filter = new PropertyFilter
                {
                    AcceptOnMatch = true,
                    Key = filterProperty,
                    StringToMatch = filterItem
                };

                filter.ActivateOptions();
                appender.AddFilter(filter);

                // Events that do not match are neutral for the PropertyFilter and fall through the
                // chain. DenyAllFilter drops them; without it they would still be logged.
                appender.AddFilter(new DenyAllFilter());
            }

            appender.ActivateOptions();

            return appender;
        }

        /// <summary>
        /// Called from code. Sets the log level, if required, to the Root Logger and to the Log4net.config file
        /// </summary>
        /// <param name="logLevelIn">
        /// Possible values, from least verbose to most verbose: "FATAL", "ERROR", "WARN", "INFO", "DEBUG"
        /// </param>
        /// <param name="logFilenameIn">
        /// Path to the file where the logs will be written
        /// </param>
        /// <param name="log4NetFilenameIn">
        /// Path to the file where the Log4Net configuration is written
        /// </param>
        /// <param name="templateFilenameIn">
        /// Path to a template configuration file that is copied if the configuration file does not exist
        /// </param>
        /// <param name="appenderTypesIn">
        /// One or more appender types. Possible values: 
        /// FileAppender = 1,
        /// EventAppender = 2,
        /// ConsoleAppender = 4
        /// </param>
        /// <param name="defaultLevelIn">
        /// Possible values, from least verbose to most verbose: "FATAL", "ERROR", "WARN", "INFO", "DEBUG".
        /// </param>
        /// <param name="setPermanentIn">
        /// Indicates if the configuration should be made permanent by also modifying the configuration file
        /// </param>
        public static void SetLogLevel(string? logLevelIn, string logFilenameIn, string log4NetFilenameIn, string templateFilenameIn, EAppenderTypes appenderTypesIn, string defaultLevelIn, bool setPermanentIn)
        {
            // Set the level for the root logger
            ((Hierarchy)LogManager.GetRepository()).Root.Level = ParseLogLevel(logLevelIn);

            // Optionally change the config file for future use
            if (setPermanentIn)
            {
                // The raw logLevelIn string is passed on, not the parsed Level. So an unrecognised
                // name turns the root off in memory, but the file still gets that string as its
                // level.
                ModifyAndCreateLog4NetFile(logFilenameIn, log4NetFilenameIn, templateFilenameIn, appenderTypesIn, defaultLevelIn, logLevelIn);
            }
        }

        /// <summary>
        /// Creates the Log4Net configuration file if it does not exist, otherwise sets its root level.
        /// </summary>
        /// <returns>True if file was modified, false if not modified</returns>
        public static bool ModifyAndCreateLog4NetFile(string logFilenameIn, string log4NetFilenameIn, string templateFilenameIn, EAppenderTypes appenderTypesIn, string defaultLevelIn, string setToLevelIn)
        {
            var templateFilename = templateFilenameIn;
            var log4NetFilename = log4NetFilenameIn;

            // A new file's root level comes from defaultLevelIn, or FATAL when that is empty.
            // setToLevelIn is applied only to an existing file or a copied template.
            if (!File.Exists(log4NetFilename))
            {
                try
                {
                    // Try to copy the deployment file
                    if (File.Exists(templateFilename))
                    {
                        File.Copy(templateFilename, log4NetFilename);
                    }

                    // Copy unsuccessful. We create a new file.
                    if (!File.Exists(log4NetFilename))
                    {
                        // Only the File and Console bits are read here. The EventAppender bit has
                        // no effect on the generated file.
                        var isFileLoggingEnabled = ((appenderTypesIn & EAppenderTypes.FileAppender) > 0);
                        var isConsoleLoggingEnabled = ((appenderTypesIn & EAppenderTypes.ConsoleAppender) > 0);

                        // CreateNew throws if the file appears between the existence check and
                        // this call. That exception is swallowed by the catch below.
                        using (FileStream fs = new FileStream(log4NetFilename, FileMode.CreateNew, FileAccess.Write, FileShare.Write))
                        {
                            using (var sw = new StreamWriter(fs, System.Text.Encoding.UTF8))
                            {
                                var streamWriter = new System.Text.StringBuilder();
                                streamWriter.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
                                streamWriter.AppendLine("<log4net>");
                                // A disabled appender is wrapped in an XML comment. Its definition
                                // stays in the file so it can be turned on by hand, but log4net
                                // does not parse it.
                                if (!isFileLoggingEnabled)
                                {
                                    streamWriter.AppendLine("<!--");
                                }
                                //<!-- FileAppender -->
                                streamWriter.AppendLine("  <appender name=\"FileAppender\" type=\"log4net.Appender.FileAppender\">");
                                streamWriter.AppendLine(string.Format("      <file value=\"{0}\" />", logFilenameIn));
                                streamWriter.AppendLine("      <appendToFile value=\"false\" />");
                                streamWriter.AppendLine("      <lockingModel type=\"log4net.Appender.FileAppender+MinimalLock\"/>");
                                streamWriter.AppendLine("      <layout type=\"log4net.Layout.PatternLayout\">");
                                streamWriter.AppendLine("          <conversionPattern value=\"%date [%thread] %-5level %logger [%ndc] S:%property{SessionID} U:%property{Username} - %message%newline\"/>");
                                streamWriter.AppendLine("      </layout>");
                                streamWriter.AppendLine("      <threshold value=\"ALL\"/>");
                                streamWriter.AppendLine("  </appender>");
                                if (!isFileLoggingEnabled)
                                {
                                    streamWriter.AppendLine("-->");
                                }
                                if (!isConsoleLoggingEnabled)
                                {
                                    streamWriter.AppendLine("<!--");
                                }
                                //<!-- ConsoleAppender -->
                                streamWriter.AppendLine("  <appender name=\"ConsoleAppender\" type=\"log4net.Appender.ConsoleAppender\">");
                                streamWriter.AppendLine("      <layout type=\"log4net.Layout.PatternLayout\">");
                                streamWriter.AppendLine("          <conversionPattern value=\"%date %-5level S:%property{SessionID} U:%property{Username} - %message%newline\"/>");
                                streamWriter.AppendLine("      </layout>");
                                streamWriter.AppendLine("      <threshold value=\"ALL\"/>");
                                streamWriter.AppendLine("  </appender>");
                                if (!isConsoleLoggingEnabled)
                                {
                                    streamWriter.AppendLine("-->");
                                }
                                streamWriter.AppendLine("  <root>");
                                streamWriter.AppendLine(string.Format("      <level value=\"{0}\"/>", string.IsNullOrEmpty(defaultLevelIn) ? "FATAL" : defaultLevelIn));
                                // These alternative levels sit inside an XML comment.
                                // Descendants("level") therefore still finds only the one real
                                // level element.
                                streamWriter.AppendLine("<!--");
                                streamWriter.AppendLine("      <level value=\"FATAL\"/>");
                                streamWriter.AppendLine("      <level value=\"ERROR\"/>");
                                streamWriter.AppendLine("      <level value=\"WARN\"/>");
                                streamWriter.AppendLine("      <level value=\"INFO\"/>");
                                streamWriter.AppendLine("      <level value=\"DEBUG\"/>");
                                streamWriter.AppendLine("-->");
                                if (!isFileLoggingEnabled)
                                {
                                    // The appender-ref is commented out together with its
                                    // appender, so the root never refers to an appender that is
                                    // not defined.
                                    streamWriter.AppendLine("<!--");
                                }
                                streamWriter.AppendLine("      <appender-ref ref=\"FileAppender\" />");
                                if (!isFileLoggingEnabled)
                                {
                                    streamWriter.AppendLine("-->");
                                }
                                if (!isConsoleLoggingEnabled)
                                {
                                    streamWriter.AppendLine("<!--");
                                }
                                streamWriter.AppendLine("      <appender-ref ref=\"ConsoleAppender\" />");
                                if (!isConsoleLoggingEnabled)
                                {
                                    streamWriter.AppendLine("-->");
                                }
                                streamWriter.AppendLine("  </root>");
                                streamWriter.AppendLine("</log4net>");

                                sw.Write(streamWriter);
                                sw.Close();
                                fs.Close();
                            }
                        }
                    }
                    else
                    {
                        ChangeLogLevelForLog4Net(log4NetFilename, setToLevelIn);
                    }
                }
                catch (Exception)
                {
                    // Do not propagate errors - the client must keep functioning&&working even with a silently failing Log4Net write/copy/create operation! 
                }
                // Returns true whenever the file was missing at the start, even if the copy,
                // creation or level change failed.
                return true; // The file was modified with setToLevelIn
            }
            else
            {
                return ChangeLogLevelForLog4Net(log4NetFilename, setToLevelIn);
            }
        }

        private static bool ChangeLogLevelForLog4Net(string log4NetFileIn, string newLevelIn)
        {
            bool didModify = false;
            // A null or empty level leaves the file as it is and returns false.
            if (!string.IsNullOrEmpty(newLevelIn))
            {
                try
                {
                    // Single throws when the file has no level element or more than one. The catch
                    // then leaves the file untouched and returns false.
                    XDocument xDoc = XDocument.Load(log4NetFileIn);
                    if (xDoc.Root != null)
                    {
                        var levels = from level in xDoc.Root.Descendants("level")
                                     select level;
                        var levelValue = levels.Single();
                        XAttribute? levelValueVal = null;
                        try
                        {
                            levelValueVal = levelValue.Attribute("value");
                        }
                        catch { }
                        if (levelValueVal == null || levelValueVal.Value != newLevelIn)
                        {
                            levelValue.SetAttributeValue("value", newLevelIn);
                            didModify = true;
                        }
                    }
                    // The document is saved even when the level already matched. In that case the
                    // method still returns false.
                    xDoc.Save(log4NetFileIn);
                }
                catch (Exception)
                {
                    // Do not propagate errors - the client must keep functioning&&working even with a silently failing Log4Net write/copy/create operation! 
                }
            }
            return didModify;
        }

        public static string AssemblyLoadDirectory
        {
            get
            {
                // This uses the calling assembly, so the result depends on which assembly reads
                // the property. UnescapeDataString turns escapes like %20 back into spaces.
                var uriBuilder = new UriBuilder(System.Reflection.Assembly.GetCallingAssembly().CodeBase);
                var uriBuilderString = Uri.UnescapeDataString(uriBuilder.Path);

                if (string.IsNullOrEmpty(uriBuilder.Host))
                {
                    // No Host -> local assembly
                    return Path.GetDirectoryName(uriBuilderString) ?? string.Empty;
                }
                else
                {
                    // Host -> remote assembly
                    return string.Format("\\\\{0}{1}", uriBuilder.Host, Path.GetDirectoryName(uriBuilderString));
                }
            }
        }

        public static Level ParseLogLevel(string? levelIn)
        {
            // Matching is case-sensitive and covers only these five names. "debug", "ALL", "OFF",
            // null and empty all give Level.Off, which silences the root logger.
            if (!string.IsNullOrEmpty(levelIn))
            {
                if (levelIn.Equals("FATAL"))
                    return Level.Fatal;
                if (levelIn.Equals("ERROR"))
                    return Level.Error;
                if (levelIn.Equals("WARN"))
                    return Level.Warn;
                if (levelIn.Equals("INFO"))
                    return Level.Info;
                if (levelIn.Equals("DEBUG"))
                    return Level.Debug;
            }
            return Level.Off;
        }

        /// <summary>
        /// The values are powers of two so they can be combined. For example, 5 means FileAppender
        /// and ConsoleAppender.
        /// </summary>
        [Flags]
        public enum EAppenderTypes
        {
            FileAppender = 1,
            EventAppender = 2,
            ConsoleAppender = 4,
            // the views' short name of the file appender
            File = FileAppender
        }
    }
}
