/*
 * Loads and saves an AuthConfigModelEx as XML. Reading starts in the per-user AppData Auth folder.
 * It searches elsewhere when that file is missing, is under 250 bytes, or the global directory is
 * forced: first the .cfg path from ConnectionHelper, otherwise the machine-wide Auth folder.
 * CheckPermissions only logs the access rules of the chosen path. Writing always goes to the
 * per-user file. Reads and writes share one static lock across all instances, and failures are
 * logged rather than thrown.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Xml.Serialization;
using GalmeVo.WPF.CommonControls.Helpers;
using BelveRio.Infrastructure;
using BelveRio.Models;
using PrinoVia.Helpers;

namespace GalmeVo.WPF.Services
{
  public class ProtectedAuthConfigService : IAuthConfigService, IAuthConfigServiceBasic
  {
    /// <summary>
    /// The file name looked up in both Auth folders; it stays "Auth.cfg" when the constructor
    /// receives null or an empty string.
    /// </summary>
    private readonly string _fileName = "Auth.cfg";

    public ProtectedAuthConfigService()
    {
    }

    public ProtectedAuthConfigService(string filenameIn)
    {
      if (!string.IsNullOrEmpty(filenameIn))
      {
        this._fileName = filenameIn;
      }
    }

    /// <summary>
    /// Per-user roaming AppData path ending in an Auth folder; both read and write use it, and each
    /// get writes the path to the log.
    /// </summary>
    public static string AppDataLanravanFolderPath
    {
      get
      {
        var textReturn = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "LANRAVAN GmbH", "BrataTia", "Auth");
        PrinoVia.Helpers.Logger.Log("AppDataLanravanFolderPath USER: " + textReturn);
        return textReturn;
      }
    }

    /// <summary>
    /// Per-user path ending in a User folder, built the same way.
    /// </summary>
    public static string AppDataCacheFolderPath
    {
      get
      {
        var textReturn = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "LANRAVAN GmbH", "BrataTia", "User");
        PrinoVia.Helpers.Logger.Log("AppDataCacheFolderPath: " + textReturn);
        return textReturn;
      }
    }

    /// <summary>
    /// Machine-wide CommonApplicationData counterpart of the Auth folder, used only as a read
    /// fallback.
    /// </summary>
    public static string GlobalAppDataLanravanFolderPath
    {
      get
      {
        var textReturn = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "LANRAVAN GmbH", "BrataTia", "Auth");
        PrinoVia.Helpers.Logger.Log("GlobalAppDataLanravanFolderPath: " + textReturn);
        return textReturn;
      }
    }

    /// <summary>
    /// Alternate configuration path from ConnectionHelper; IsIndividualFile decides whether reads
    /// use it.
    /// </summary>
    public static string CfgFilePath
    {
      get { return ConnectionHelper.DefaultConfigFile; }
    }

    /// <summary>
    /// The Plain methods contain no await, so the file work finishes synchronously before the
    /// returned task completes.
    /// </summary>
    public async Task<AuthConfigModelEx?> ReadAsync()
    {
      return await this.ReadPlainAsync();
    }

    public async Task<string> WriteAsync(AuthConfigModelEx model)
    {
      return await this.WritePlainAsync(model);
    }

    private void DoLog(string textIn)
    {
      PrinoVia.Helpers.Logger.Log(textIn);
    }

    private bool IsIndividualFile()
    {
      // ToLower makes the extension check case-insensitive, so a path ending in ".CFG" also
      // qualifies.
      if (!string.IsNullOrEmpty(CfgFilePath) && CfgFilePath.ToLower().EndsWith(".cfg"))
      {
        return true;
      }

      return false;
    }

    private async Task<AuthConfigModelEx?> ReadPlainAsync()
    {
      this.DoLog("START ReadPlainAsync");
      AuthConfigModelEx? returnModel = null;
      
      try
      {
        string filepath = Path.Combine(AppDataLanravanFolderPath, this._fileName);

        FileInfo fileInfo = new FileInfo(filepath);
        // Example: a 120-byte per-user file starts the search. If no fallback exists, filepath
        // stays the per-user path and that small file is still read below.
        if ((fileInfo != null && !fileInfo.Exists) || (fileInfo != null && fileInfo.Exists && fileInfo.Length < 250) || (ConnectionHelper.FileHandling == ConnectionHelper.FileHandlings.ForceGlobalDir))
        {
          // When the alternate path is a .cfg file, the machine-wide folder is not consulted, even
          // if that .cfg file is missing.
          if (this.IsIndividualFile())
          {
            this.DoLog(" /CFGFILE Parameter used!");
            if (File.Exists(CfgFilePath))
            {
              filepath = CfgFilePath;
              this.DoLog(" Auth.cfg found in path of /cfgfile parameter: " + filepath);
            }
            else
            {
              this.DoLog(" ERROR: Auth.cfg NOT found in path of /cfgfile parameter. This can be because not exist or no read right in cfgfile folder");
            }
          }
          else if (File.Exists(Path.Combine(GlobalAppDataLanravanFolderPath, this._fileName)))
          {
            filepath = Path.Combine(GlobalAppDataLanravanFolderPath, this._fileName);
            this.DoLog(" Auth.cfg found in global app data path: " + filepath);
          }
          else
          {
            this.DoLog(" No Auth.cfg found in UserAppData, /CFGFILE OR GlobalAppData.");
          }
        }

        // Check the permissions and right for the path
        this.CheckPermissions(filepath);

        // Read the Auth config
        if (File.Exists(filepath))
        {
          this.DoLog(" Auth.cfg found: " + filepath);
          // The static lock stops this read from overlapping a write made through any instance in
          // this process.
          lock (_lockAuth)
          {
            using (FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read))
            {
              try
              {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(AuthConfigModelEx));
                // On an access or deserialization error returnModel stays null, so the caller gets
                // null rather than a default model.
                returnModel = (AuthConfigModelEx)xmlSerializer.Deserialize(fileStream);
              }
              catch (UnauthorizedAccessException uaex)
              {
                this.DoLog(" No READ right for file '" + filepath + "'");
                PrinoVia.Helpers.Logger.LogError(uaex);
              }
              catch (Exception ex)
              {
                this.DoLog(" Exception when reading file '" + filepath + "': " + ex.Message);
                PrinoVia.Helpers.Logger.LogError(ex);
              }
            }
          }
        }
        // No config file found -> create the standard object
        else if (returnModel == null)
        {
          // Only when no file exists at the chosen path does the caller get a new, default
          // AuthConfigModelEx.
          returnModel = new AuthConfigModelEx();
          this.DoLog(" Create init AuthConfigModelEx - None Auth.cfg could be found in any places.");
        }
      }
      catch (Exception ex)
      {
        // Errors outside the file read, such as a failing path lookup, also return null.
        PrinoVia.Helpers.Logger.Log(ex);
      }

      this.DoLog("END ReadPlainAsync");
      return returnModel;
    }

    private void CheckPermissions(string path)
    {
      // Logs each access rule of the path for diagnosis and changes nothing; its errors are logged
      // and never reach the caller.
      this.DoLog("START CheckPermissions");
      try
      {
        AuthorizationRuleCollection rules;
        if (Directory.Exists(path))
        {
          DirectoryInfo directoryInfo = new DirectoryInfo(path);
          rules = directoryInfo.GetAccessControl()
            .GetAccessRules(true, true, typeof(NTAccount));
        }
        else
        {
          FileInfo fileInfo = new FileInfo(path);
          rules = fileInfo.GetAccessControl()
            .GetAccessRules(true, true, typeof(NTAccount));
        }

        this.DoLog(" Extended right info for: " + path);
        foreach (FileSystemAccessRule rule in rules)
        {
          this.DoLog($" -> {rule.IdentityReference}: {rule.FileSystemRights} ({rule.AccessControlType})");
        }
      }
      catch (UnauthorizedAccessException)
      {
        this.DoLog("No access of " + path);
      }
      catch (Exception ex)
      {
        this.DoLog("General error in CheckPermissions: " + ex.Message);
      }

      this.DoLog("END CheckPermissions");
    }

    private async Task<string> WritePlainAsync(AuthConfigModelEx model)
    {
      this.DoLog("START WritePlainAsync");
      // An empty string means success; otherwise it holds the exception message.
      var returnString = "";
      try
      {
        lock (_lockAuth)
        {
          var xmlSerializer = new XmlSerializer(typeof(AuthConfigModelEx));
          string filepath = Path.Combine(AppDataLanravanFolderPath, this._fileName);

          // Check if the directory exists, if not create it
          if (!Directory.Exists(AppDataLanravanFolderPath))
          {
            // CreateDirectory also creates every missing parent folder in the path.
            Directory.CreateDirectory(AppDataLanravanFolderPath);
          }
          // This clears UserNames on the caller's model object itself, not only in the written
          // file.
          model.UserNames = null; // remove it to save space in the file
          // FileMode.Create truncates the existing file, so a serialisation failure can leave it
          // partial or empty, and the return holds the exception message.
          using (FileStream fileStream = new FileStream(filepath, FileMode.Create))
          {
            try
            {
              xmlSerializer.Serialize(fileStream, model);
            }
            catch (Exception ex)
            {
              returnString = ex.Message;
              PrinoVia.Helpers.Logger.LogError(ex);
            }
          }
        }
      }
      catch (Exception ex)
      {
        returnString = ex.Message;
        PrinoVia.Helpers.Logger.Log(ex);
      }

      this.DoLog("END WritePlainAsync");
      return returnString;
    }

    private static readonly object _lockAuth = new object();
  }
}
