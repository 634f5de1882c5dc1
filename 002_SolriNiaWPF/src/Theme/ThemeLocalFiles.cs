using System;
using System.IO;

namespace SolriNia.WPF.Theme
{
    /// <summary>
    /// Folders of the locally kept theme documents.
    /// </summary>
    public static class Consts_Themes
    {
        /// <summary>
        /// The folder under which local theme documents (grid models) lie.
        /// </summary>
        public static readonly string USERINFO_GRIDMODEL_DIR = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Lanravan", "Models");
    }

    public static class Const
    {
        /// <summary>
        /// Sub folder of <see cref="Consts_Themes.USERINFO_GRIDMODEL_DIR"/> that holds the chart documents.
        /// </summary>
        public const string DEFAULT_CHARTTHEME_SUBDIR = "charts";
    }

    /// <summary>
    /// Picks a file (<c>pmSelectFile</c> true) or a folder (false) through the Windows Forms dialogs.
    /// </summary>
    public class WinFormsHelper
    {
        private readonly bool rtSelectFile;
        private string rtInitialDirectory;

        public WinFormsHelper(bool pmSelectFile)
        {
            rtSelectFile = pmSelectFile;
        }

        /// <summary>
        /// The chosen file or folder, after <see cref="ShowDialog"/> returned OK.
        /// </summary>
        public string FileName { get; private set; }

        public void SetInitialDirectory(string pmDirectory)
        {
            rtInitialDirectory = pmDirectory;
        }

        public System.Windows.Forms.DialogResult ShowDialog()
        {
            System.Windows.Forms.DialogResult lcResult;
            if (rtSelectFile)
            {
                using var lcDialog = new System.Windows.Forms.OpenFileDialog { InitialDirectory = rtInitialDirectory };
                lcResult = lcDialog.ShowDialog();
                FileName = lcDialog.FileName;
            }
            else
            {
                using var lcDialog = new System.Windows.Forms.FolderBrowserDialog { InitialDirectory = rtInitialDirectory, SelectedPath = rtInitialDirectory };
                lcResult = lcDialog.ShowDialog();
                FileName = lcDialog.SelectedPath;
            }
            return lcResult;
        }
    }
}
