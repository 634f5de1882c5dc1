/*
 * Lets the user pick the main KMZ map of a PresMapDef and manage its list of linked KMZ map files,
 * all on a cloned working copy that Init shows and UpdateData hands back. The main map can come
 * from a KMZ file, read into bytes after a zip check, or from a KML file that DeepSplitKmlIntoKmz
 * breaks into one KMZ per placemark. The analyse button unpacks the stored KMZ's doc.kml into a
 * temporary folder and counts its top-level folders (SplitKmlIntoKmz) and the placemarks inside
 * them (DeepSplitKmlIntoKmz). On confirmation it writes those KMZ files and lets AddTheFiles
 * append them to MapRangesList. Most handlers that change MapRangesList end with
 * FillMapRangesItems, which rebuilds the grid rows in list order, so grid indices and list indices
 * line up.
 */
using Microsoft.Win32;
using CalvoVia.Controls.Map;
using CalvoVia.MetaInfos;
using SolriNia.WPF.Helpers;
using SolriNia.WPF.Map;
using BelveRio.CommonControls;
using BelveRio.Infrastructure;
using PrinoVia.Helpers;
using GalmeVo.WPF.CommonControls.Controls.Common;
using GalmeVo.WPF.Localization;
using SharpKml.Dom;
using SharpKml.Engine;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using Unity;
using Feature = SharpKml.Dom.Feature;
using Placemark = SharpKml.Dom.Placemark;
using Serializer = SharpKml.Base.Serializer;

namespace SolriNia.WPF.MapOptions
{
    using Document = SharpKml.Dom.Document;

    /// <summary>
    /// Interaktionslogik für MapOptionsMapFiles.xaml
    /// </summary>
    public partial class MapOptionsMapFiles : UserControl, IInitializableSettingsView, ISettingsView<PresMapDef>, IDisposable
    {
        // variables
        private PresMapDef rtMapDef;
        /// <summary>
        /// Set only through the write-only StarGenSettings property and passed on to the
        /// MapOptionsDefinition editor in EditMapRanges.
        /// </summary>
        private StarGenSettings rtStarGenSettings;
        /// <summary>
        /// Null until the first FillMapRangesItems call, which creates it and binds it as the
        /// grid's ItemsSource; later calls only clear and refill it, so the grid keeps the same
        /// collection instance.
        /// </summary>
        private ObservableCollection<MapDrillDownInfos> _mapsDrillDownInfos;

        /// <summary>
        /// Path.GetTempPath returns a path ending in a directory separator, so the file-picker
        /// handlers build a temp file path by plain concatenation with a file name.
        /// </summary>
        private string _tempFolder;
        /// <summary>
        /// Temp copy of the last KMZ picked as main map; it is overwritten on each pick (File.Copy
        /// with overwrite true) and read back right after copying.
        /// </summary>
        private string _rtMapStorageFile;

        // services
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Resolved from StaticInstances.Container in the constructor, where the dialog service is
        /// resolved from it as well.
        /// </summary>
        private readonly IUnityContainer _container;

        /// <summary>
        /// Set by Dispose(bool) so that the handle is released at most once.
        /// </summary>
        private bool rtDisposed;

        /// <summary>
        /// The getter returns the working copy itself, so reading it after editing yields the
        /// user's changes; the setter stores a ProtobufHelper.Clone of the value instead of the
        /// passed object.
        /// </summary>
        public PresMapDef MapDef
        {
            get
            {
                return rtMapDef;
            }
            set
            {
                rtMapDef = ProtobufHelper.Clone(value);
            }
        }

        /// <summary>
        /// Write-only; the value is kept as given and only handed to MapOptionsDefinition when a
        /// linked map is edited.
        /// </summary>
        public StarGenSettings StarGenSettings
        {
            set { rtStarGenSettings = value; }
        }

        /// <summary>
        /// Wraps IntPtr.Zero rather than an opened file, with ownsHandle true; Dispose(true) is the
        /// only place it is released.
        /// </summary>
        private readonly SafeHandle rtHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, true);

        // construtor
        public MapOptionsMapFiles()
        {
            // Must run before Localize and before anything touches the named XAML controls.
            InitializeComponent();

            _container = StaticInstances.Container;
            // The dialog service drives every prompt in this control, including the blocking
            // OkCancel questions.
            _dialogService = _container.Resolve<IDialogService>();
            _tempFolder = Path.GetTempPath();
            // Labels are filled once at construction; changing the UI language later does not
            // update them here.
            Localize();
        }

        /// <summary>
        /// Update all labels etc.
        /// </summary>
        private void Localize()
        {
            tbMapFile.Text = "MapFile".GetLocalized();
            tbLinkedMapFile.Text = "LinkedMapFiles".GetLocalized();
        }

        /// <summary>
        /// Precondition: rtMapDef must already be set through MapDef or SetData, because every line
        /// here reads it. FillMapRangesItems runs first so the button states below see the refilled
        /// collection.
        /// </summary>
        public void Init()
        {
            FillMapRangesItems();

            // The analyse button needs a main map, so it is enabled only when KmlFile names one.
            if (string.IsNullOrEmpty(rtMapDef.KmlFile))
            {
                tbxMapFile.Text = string.Empty;
                btnAnalyseKmzFile.IsEnabled = false;
            }
            else
            {
                tbxMapFile.Text = rtMapDef.KmlFile;
                btnAnalyseKmzFile.IsEnabled = true;
            }

            // Edit and remove act on the selected row; sort needs at least two rows and delete-all
            // at least one.
            btnEdit.IsEnabled = removeMapButton.IsEnabled = mapsDataGrid.SelectedItem != null;
            btnSort.IsEnabled = _mapsDrillDownInfos?.Count > 1;
            btnDeleteAllMapFiles.IsEnabled = _mapsDrillDownInfos?.Count > 0;

            nupdMaxLinkedMapFilesContextMenuCount.Value = rtMapDef.MaxLinkedMapFilesContextMenuCount;
            // Both radio buttons are set as opposites from the single
            // ShowLinkedMapFilesAsHierarchy flag; UpdateData reads back only rbWithHierarchy.
            rbWithFurther.IsChecked = !rtMapDef.ShowLinkedMapFilesAsHierarchy;
            rbWithHierarchy.IsChecked = rtMapDef.ShowLinkedMapFilesAsHierarchy;
        }

        /// <summary>
        /// Writes back only the context-menu count and the hierarchy flag; the main map, linked
        /// files, alternative names and levels were already changed directly on rtMapDef by the
        /// handlers. The callback receives the working copy itself, not a new clone.
        /// </summary>
        void ISettingsView<PresMapDef>.UpdateData(Action<PresMapDef> afterUpdateAction)
        {
            // Value is nullable; .Value takes the number and the int cast drops any fraction, e.g.
            // 7.0 becomes 7.
            rtMapDef.MaxLinkedMapFilesContextMenuCount = (int)nupdMaxLinkedMapFilesContextMenuCount.Value.Value;
            rtMapDef.ShowLinkedMapFilesAsHierarchy = (bool)rbWithHierarchy.IsChecked;
            afterUpdateAction?.Invoke(rtMapDef);
        }

        public void UpdateDataTileControl()
        {
            
        }

        /// <summary>
        /// Same as the MapDef setter: the view keeps its own clone. Init must be called afterwards
        /// for the controls to show the new data.
        /// </summary>
        void ISettingsView<PresMapDef>.SetData(PresMapDef data)
        {
            rtMapDef = ProtobufHelper.Clone(data);
        }

        /// <summary>
        /// Rebuilds the grid rows from rtMapDef.MapRangesList, one MapDrillDownInfos per entry in
        /// list order. Other handlers read rtMapDef.MapRangesList at mapsDataGrid.SelectedIndex,
        /// which addresses the matching entry only while every list entry produced exactly one row
        /// here.
        /// </summary>
        private void FillMapRangesItems()
        {
            // The first call creates and binds the collection; later calls clear and reuse it so
            // the ItemsSource binding stays on the same instance.
            if (_mapsDrillDownInfos == null)
            {
                _mapsDrillDownInfos = new ObservableCollection<MapDrillDownInfos>();
                mapsDataGrid.ItemsSource = _mapsDrillDownInfos;
            }
            else
            {
                _mapsDrillDownInfos.Clear();
            }

            // A null list leaves the grid empty instead of failing.
            if (rtMapDef.MapRangesList != null)
            {
                for (int i = 0; i < rtMapDef.MapRangesList.Count; i++)
                {
                    // Each wrapper is built around the list's MapRanges object, so edits made
                    // through a row reach the stored entry.
                    MapDrillDownInfos mapDrillDownInfo = new MapDrillDownInfos(rtMapDef.MapRangesList[i]);

                    // Contains uses MapDrillDownInfos' own equality, so a wrapper the collection
                    // already reports as contained is not added a second time.
                    if (!_mapsDrillDownInfos.Contains(mapDrillDownInfo))
                    {
                        _mapsDrillDownInfos.Add(mapDrillDownInfo);
                    }
                }
            }
          
            // Button states follow the refilled row count: sort needs two rows, delete-all one.
            btnSort.IsEnabled = _mapsDrillDownInfos.Count > 1;
            btnDeleteAllMapFiles.IsEnabled = _mapsDrillDownInfos?.Count > 0;
        }

        /// <summary>
        /// Splits the KML at inputKmlPath into one file per top-level Folder of its root Document.
        /// With onlyAnalyse only folder names are collected and outputFolder is not touched;
        /// otherwise each folder is written as '&lt;sanitized name&gt;.kml', zipped to
        /// '&lt;sanitized name&gt;.kmz' in outputFolder, and the .kml removed, so outputFolder must
        /// already exist. Example: folders 'North' and 'South' give North.kmz and South.kmz and the
        /// list ['North.kml', 'South.kml'].
        /// </summary>
        public List<string> SplitKmlIntoKmz(string inputKmlPath, string outputFolder, bool onlyAnalyse = false)
        {
            List<String> processedFileList = new List<string>();
            using (var stream = File.OpenRead(inputKmlPath))
            {
                // Parser reads the whole stream into an element tree; Root is its top element.
                var parser = new SharpKml.Base.Parser();
                parser.Parse(stream);
                // A file whose root is not a kml element yields an empty list.
                var kml = parser.Root as SharpKml.Dom.Kml;
                if (kml != null)
                {
                    // Only a Document root is split; a Folder or Placemark directly under kml
                    // gives an empty list.
                    var rootDocument = kml.Feature as Document;
                    if (rootDocument == null)
                    {
                        return processedFileList;
                    }

                    // Only direct child folders count; placemarks at document level are not
                    // written, and deeper folders travel inside their parent folder's file.
                    foreach (var folder in rootDocument.Features.OfType<Folder>())
                    {
                        var folderName = folder.Name;
                        var kmlOut = new SharpKml.Dom.Kml();
                        // The folder, with all its child features, becomes the single feature of a
                        // new kml root.
                        kmlOut.Feature = folder;
                        if (!onlyAnalyse)
                        {
                            // An unnamed folder sanitizes to an empty base name, giving files
                            // '.kml' and '.kmz'; two folders that sanitize alike write to the same
                            // path, and FileMode.Create in ConvertKmlToKmz replaces the earlier
                            // KMZ.
                            var fileBaseName = SanitizeFileName(folderName ?? string.Empty);
                            var kmlPath = Path.Combine(outputFolder, fileBaseName + ".kml");
                            File.WriteAllText(kmlPath, SerializeKml(kmlOut));
                            var kmzPath = Path.Combine(outputFolder, fileBaseName + ".kmz");
                            // ConvertKmlToKmz already removes kmlPath after zipping; File.Delete
                            // on a path that no longer exists does not throw.
                            ConvertKmlToKmz(kmlPath, kmzPath);
                            File.Delete(kmlPath);
                            // The list records the .kml name, although only the .kmz remains on
                            // disk.
                            processedFileList.Add(Path.GetFileName(kmlPath));
                        }
                        else
                        {
                            // In analysis mode the raw, unsanitized folder name is recorded, and
                            // it can be null.
                            processedFileList.Add(folderName);
                        }                      
                    }
                }
            }

            return processedFileList;
        }

        /// <summary>
        /// Serialize builds the XML for the whole element tree; Xml then returns it as text for
        /// File.WriteAllText.
        /// </summary>
        private static string SerializeKml(SharpKml.Dom.Kml kml)
        {
            var serializer = new Serializer();
            serializer.Serialize(kml);
            return serializer.Xml;
        }

        /// <summary>
        /// Zips one KML file into a new KMZ at kmzFilePath with a single entry named after the KML
        /// file (e.g. 'North.kml'), then deletes the KML. An existing file at kmzFilePath is
        /// replaced because of FileMode.Create.
        /// </summary>
        private static void ConvertKmlToKmz(string kmlFilePath, string kmzFilePath)
        {
            using (FileStream zipToOpen = new FileStream(kmzFilePath, FileMode.Create))
            {
                // leaveOpen is true, so disposing the archive writes the zip directory but leaves
                // the FileStream to the outer using, which closes it.
                using (ZipArchive archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create, true))
                {
                    // The entry name is the KML's own file name, not 'doc.kml', so
                    // SaveBufferToKmlFile would not find it in these archives.
                    var entry = archive.CreateEntry(Path.GetFileName(kmlFilePath));
                    using (Stream entryStream = entry.Open())
                    {
                        using (var kmlFileStream = File.OpenRead(kmlFilePath))
                        {
                            kmlFileStream.CopyTo(entryStream);
                        }
                    }
                }
            }

            // after compression cleanup
            File.Delete(kmlFilePath);
        }

        /// <summary>
        /// Builds a new Placemark holding only Name, Description, Geometry and Visibility; styles,
        /// extended data and other properties of the original are not carried over. The copy, not
        /// the original, goes into the new Document in DeepSplitKmlIntoKmz, leaving the source tree
        /// unchanged.
        /// </summary>
        private static Placemark ClonePlacemark(Placemark original)
        {
            var clone = new Placemark();
            clone.Name = original.Name;
            clone.Description = original.Description;
            clone.Geometry = original.Geometry;
            clone.Visibility = original.Visibility;

            return clone;
        }

        /// <summary>
        /// Variant used by DeepSplitKmlIntoKmz: writes the KMZ beside the KML with the extension
        /// swapped, e.g. C:\out\North\Tower.kml gives C:\out\North\Tower.kmz, and always names the
        /// single entry 'doc.kml', the entry SaveBufferToKmlFile looks for. Unlike the two-argument
        /// overload it leaves the KML in place for the caller to delete.
        /// </summary>
        private static void ConvertKmlToKmz(string kmlFilePath)
        {
            string kmzFilePath = Path.ChangeExtension(kmlFilePath, ".kmz");

            using (FileStream zipToOpen = new FileStream(kmzFilePath, FileMode.Create))
            {
                // Without leaveOpen the archive disposes the FileStream too; the outer using then
                // disposes it again, which FileStream allows.
                using (ZipArchive archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create))
                {
                    var entry = archive.CreateEntry("doc.kml");

                    using (Stream entryStream = entry.Open())
                    using (StreamReader kmlReader = new StreamReader(kmlFilePath))
                    using (StreamWriter zipWriter = new StreamWriter(entryStream))
                    {
                        // The text passes through a StreamReader and StreamWriter pair, so it is
                        // written in StreamWriter's default UTF-8 encoding rather than copied byte
                        // for byte.
                        zipWriter.Write(kmlReader.ReadToEnd());
                    }
                }
            }

            // Progress goes to the console only; the UI gets no message from this method.
            Console.WriteLine($"KMZ erstellt: {kmzFilePath}");
        }

        public List<string> DeepSplitKmzIntoKmz(byte[] kmzBuffer, string outputFolder, bool onlyAnalyse = false)
        {
           return new List<string>(); 
        }

        /// <summary>
        /// Second-level split: for each top-level Folder of the root Document, every Placemark
        /// directly inside it becomes its own KMZ in a subfolder named after the folder. Example:
        /// folder 'North' with placemarks 'Tower' and 'Lake' gives outputFolder\North\Tower.kmz and
        /// outputFolder\North\Lake.kmz and the list ['Tower', 'Lake']. With onlyAnalyse nothing is
        /// written, yet the same sanitized names are returned. A missing input file, a non-kml root
        /// or a non-Document root gives an empty list.
        /// </summary>
        public List<string> DeepSplitKmlIntoKmz(string inputKmlPath, string outputFolder, bool onlyAnalyse = false)
        {
            List<String> processedFileList = new List<string>();
            if (!File.Exists(inputKmlPath))
            {
                Console.WriteLine("KML-Datei nicht gefunden!");
                return processedFileList;
            }

            using (var kmlReader = new StreamReader(inputKmlPath))
            {
                // KmlFile.Load parses the whole reader; any root other than Kml falls through to
                // the empty result.
                var kml = KmlFile.Load(kmlReader).Root as Kml;
                if (kml != null)
                {
                    var rootDocument = kml.Feature as Document;
                    if (rootDocument != null)
                    {
                        foreach (var feature in rootDocument.Features)
                        {
                            if (feature is Folder folder)
                            {
                                string folderName = folder.Name;

                                // As in SplitKmlIntoKmz, an empty string is substituted for a
                                // null folder.Name before SanitizeFileName is called.
                                string folderPath = Path.Combine(outputFolder, SanitizeFileName(folderName ?? string.Empty));
                                // Directories are created only when writing, so an analysis run
                                // works even if outputFolder does not exist.
                                if (!onlyAnalyse)
                                {
                                    Directory.CreateDirectory(folderPath);
                                }

                                // Only placemarks directly inside the folder are taken; placemarks
                                // in its subfolders are not visited.
                                foreach (var placemark in folder.Features.OfType<Placemark>())
                                {
                                    // Unnamed placemarks sanitize to an empty name and are written
                                    // as '.kmz' in the folder's directory.
                                    string placemarkName = SanitizeFileName(placemark.Name ?? string.Empty);
                                    string outputKmlPath = Path.Combine(folderPath, placemarkName + ".kml");

                                    // Each output file gets a fresh Document holding a copy of the
                                    // one placemark; this is built in analysis mode too but only
                                    // serialized when writing.
                                    var clonedDocument = new Document();
                                    clonedDocument.AddFeature(ClonePlacemark(placemark));

                                    if (!onlyAnalyse)
                                    {
                                        var clonedKml = new SharpKml.Dom.Kml();
                                        clonedKml.Feature = clonedDocument;

                                        // Opening a StreamWriter on a path replaces any existing
                                        // file of that name.
                                        using (var kmlWriter = new StreamWriter(outputKmlPath))
                                        {
                                            var serializer = new Serializer();
                                            serializer.Serialize(clonedKml);
                                            kmlWriter.Write(serializer.Xml);
                                        }


                                        // Produces the same path with .kmz and a 'doc.kml' entry;
                                        // the KML is removed right after, so only the KMZ remains.
                                        ConvertKmlToKmz(outputKmlPath);

                                        File.Delete(outputKmlPath);

                                        // The sanitized name, without extension, is what the KML
                                        // branch of btnMapFileNameKML_Click searches for as
                                        // '<name>.kmz'.
                                        processedFileList.Add(placemarkName);
                                    }
                                    else
                                    {
                                        processedFileList.Add(placemarkName);
                                    }
                                }
                            }
                        }

                        Console.WriteLine("KML-Dateien erfolgreich erstellt!");
                        return processedFileList;
                    }
                }
            }

            return processedFileList;
        }

        /// <summary>
        /// Replaces every character that Path.GetInvalidFileNameChars reports with '_', e.g.
        /// 'North/East' becomes 'North_East'. A non-empty name made only of dots, such as '..',
        /// becomes '__', because '.' and '..' are not usable as file names. An empty name stays
        /// empty; callers pass an empty string in place of null.
        /// </summary>
        private static string SanitizeFileName(string name)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            foreach (char c in invalidChars)
            {
                name = name.Replace(c, '_');
            }
            if (name.Length > 0 && name.Trim('.').Length == 0)
            {
                name = name.Replace('.', '_');
            }
            return name;
        }

        private void btnMapFileName_Click(object sender, RoutedEventArgs e)
        {
            // Picks the main map from a KMZ only. The chosen file is copied to the temp folder
            // first and the copy is read, so the stored bytes come from that copy.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Set filter for file extension and default file extension
            openFileDialog.DefaultExt = ".kmz";
            openFileDialog.Filter = "KMZ (.kmz)|*.kmz";

            // Display OpenFileDialog by calling ShowDialog method
            Nullable<bool> result = openFileDialog.ShowDialog();

            // Get the selected file name and display in a TextBox
            if (result == true)
            {
                // Open document
                var textReader = openFileDialog.OpenFile();
                // Example: 'Regions.kmz' becomes '<temp>\Regions.kmz'; an earlier copy with the
                // same name is overwritten.
                _rtMapStorageFile = _tempFolder + openFileDialog.SafeFileName;
                File.Copy(openFileDialog.FileName, _rtMapStorageFile, true);
                byte[] svgBytes;
                using (FileStream fmStream = File.Open(_rtMapStorageFile, FileMode.Open))
                {
                    // One Read call for the whole length; the int cast requires the file length to
                    // fit in an int.
                    svgBytes = new byte[fmStream.Length];
                    fmStream.Read(svgBytes, 0, (int)fmStream.Length);
                }
                if (svgBytes != null)
                {
                    // IsZipFile shows its own error dialog on failure; here the main-map name and
                    // text box are cleared while KmzFile keeps its previous bytes.
                    if (!IsZipFile(svgBytes))
                    {
                        tbxMapFile.Text = rtMapDef.KmlFile = string.Empty;
                        return;
                    }
                    // KmlFile holds the picked file's name including extension, KmzFile the raw
                    // archive bytes.
                    rtMapDef.KmlFile = openFileDialog.SafeFileName;
                    rtMapDef.KmzFile = svgBytes;
                }
                else
                {
                    rtMapDef.KmlFile = string.Empty;
                }
                tbxMapFile.Text = openFileDialog.SafeFileName;
            }
        }

        /// <summary>
        /// Same as btnMapFileName_Click for KMZ files, but also accepts a KML, which is split into
        /// per-placemark KMZ files first.
        /// </summary>
        private void btnMapFileNameKML_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Set filter for file extension and default file extension
            openFileDialog.DefaultExt = ".kmz";
            openFileDialog.Filter = "KMZ (.kmz)|*.kmz";
            // This filter replaces the one set on the line above. FilterIndex is 1-based, so 2
            // preselects the KMZ-only entry.
            openFileDialog.Filter = "KMZ und KML Dateien|*.kmz;*.kml|KMZ Dateien (*.kmz)|*.kmz|KML Dateien (*.kml)|*.kml";
           openFileDialog.FilterIndex = 2;  // Standardmäßig KMZ-Dateien anzeigen

            // Display OpenFileDialog by calling ShowDialog method
            Nullable<bool> result = openFileDialog.ShowDialog();

            // Get the selected file name and display in a TextBox
            if (result == true)
            {
                // Open document
                var textReader = openFileDialog.OpenFile();
                // A KML file is split into per-placemark KMZ files next to the source, and the
                // main map takes the first placemark's name and the bytes of its KMZ file.
                if (Path.GetExtension(openFileDialog.SafeFileName).ToUpper().Equals(".KML"))
                {
                    var outputFolder = Path.GetDirectoryName(openFileDialog.FileName);
                    if (outputFolder != null)
                    {
                        // Example: C:\Maps\Regions.kml gives the output folder C:\Maps\Regions
                        // KMZ_Output.
                        string name = Path.GetFileNameWithoutExtension(openFileDialog.SafeFileName) +" KMZ_Output";
                        outputFolder = Path.Combine(outputFolder, name);
                        Directory.CreateDirectory(outputFolder);
                        // Writes one KMZ per placemark into per-folder subfolders of outputFolder.
                        var resultFileList = DeepSplitKmlIntoKmz(openFileDialog.FileName, outputFolder);
                        if (resultFileList.Count > 0)
                        {
                            // The first placemark becomes the main map: its name, without
                            // extension unlike the KMZ branch, goes to KmlFile, and its KMZ is
                            // found by searching all subfolders for '<name>.kmz'; with several
                            // matches the first file GetFiles returns is used.
                            rtMapDef.KmlFile = resultFileList.First();
                            rtMapDef.KmzFile = File.ReadAllBytes(Directory.GetFiles(outputFolder, rtMapDef.KmlFile + ".kmz", SearchOption.AllDirectories).First());
                        }
                        else
                        {
                            // No placemark found: the main map name is cleared while KmzFile keeps
                            // its previous bytes.
                            rtMapDef.KmlFile = string.Empty;
                        }
                    }
                    else
                    {
                        rtMapDef.KmlFile = string.Empty;
                    }
                    tbxMapFile.Text = rtMapDef.KmlFile;
                }
                else
                {
                    // KMZ branch: the same steps as btnMapFileName_Click.
                    _rtMapStorageFile = _tempFolder + openFileDialog.SafeFileName;
                    File.Copy(openFileDialog.FileName, _rtMapStorageFile, true);
                    byte[] svgBytes;
                    using (FileStream fmStream = File.Open(_rtMapStorageFile, FileMode.Open))
                    {
                        svgBytes = new byte[fmStream.Length];
                        fmStream.Read(svgBytes, 0, (int)fmStream.Length);
                    }
                    if (svgBytes != null)
                    {
                        if (!IsZipFile(svgBytes))
                        {
                            tbxMapFile.Text = rtMapDef.KmlFile = string.Empty;
                            return;
                        }
                        rtMapDef.KmlFile = openFileDialog.SafeFileName;
                        rtMapDef.KmzFile = svgBytes;
                    }
                    else
                    {
                        rtMapDef.KmlFile = string.Empty;
                    }
                    tbxMapFile.Text = openFileDialog.SafeFileName;
                }
            }
        }
     
        /// <summary>
        /// Extracts the 'doc.kml' entry of a KMZ held in memory to outputPath, creating its
        /// directory when needed and replacing an existing file. A KMZ without that exact entry
        /// writes nothing and only logs to the console, so callers test File.Exists afterwards.
        /// </summary>
        private void SaveBufferToKmlFile(byte[] buffer, string outputPath)
        {
            using (var kmzStream = new MemoryStream(buffer))
            using (var archive = new ZipArchive(kmzStream, ZipArchiveMode.Read))
            {
                // GetEntry matches the full entry name, so an entry such as 'North.kml' or a
                // 'doc.kml' inside a subfolder of the archive is not found.
                ZipArchiveEntry entry = archive.GetEntry("doc.kml");
                if (entry == null)
                {
                    Console.WriteLine("Die KMZ-Datei enthält keine 'doc.kml'.");
                    return;
                }

                string directory = Path.GetDirectoryName(outputPath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // FileMode.Create replaces an existing file at outputPath.
                using (var entryStream = entry.Open())
                using (var outputStream = new FileStream(outputPath, FileMode.Create, FileAccess.Write))
                {
                    entryStream.CopyTo(outputStream);
                }
            }
        }

        /// <summary>
        /// Analyse-and-split flow for the stored main KMZ, in order: confirm, pick a base folder,
        /// extract doc.kml to '&lt;base&gt;\$tempkml\&lt;map name&gt;.KML', analyse both split
        /// levels without writing, show up to four names per level, ask again, then write the KMZ
        /// files to '&lt;base&gt;\&lt;map name&gt; KMZ_Output' and hand them to AddTheFiles. Cancel
        /// at any prompt ends the flow with nothing written.
        /// </summary>
        private void btnAnalyseKmzFile_Click(object sender, RoutedEventArgs e)
        {
            bool useSoleMethod = true;
            // Needs both a displayed name and stored bytes; the text box can hold a name while
            // KmzFile is empty.
            if (!string.IsNullOrEmpty(tbxMapFile.Text) && rtMapDef.KmzFile != null && rtMapDef.KmzFile.Length > 0)
            {
                string content = string.Format("ApplyAnalyseKmzFile".GetLocalized(), tbxMapFile.Text);
                // The task result is taken with GetAwaiter().GetResult(), so this handler waits
                // here until the user answers.
                var result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = content,
                    DialogType = DialogType.OkCancel,
                    DialogIcon = DialogIcon.Information2,
                    CanDownSize = false,
                    CanMaximize = false,
                    Width = 500
                }).ConfigureAwait(true).GetAwaiter().GetResult();
                if (result == DialogResult.Ok)
                {
                    // show folder dialog for storage
                    _dialogService.ShowDialogWithResultAsync(new DialogPar()
                    {
                        Content = "KmzOutputFolder".GetLocalized(),
                        DialogType = DialogType.Information,
                        CanMaximize = false,
                        CanResize = false,
                        DialogIcon = DialogIcon.Information
                    }).ConfigureAwait(true);
                    // The information dialog above is started without waiting for its result; the
                    // folder browser opens straight away.
                    System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
                    if (folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // Example: map 'Regions.kmz' gives '<base>\$tempkml\Regions.KML'.
                        string tempKmlFileName = Path.GetFileNameWithoutExtension(tbxMapFile.Text) + ".KML";
                        string tempFolderPath = Path.Combine(folderBrowserDialog1.SelectedPath, "$tempkml");

                        string tempKmlPath = Path.Combine(tempFolderPath, tempKmlFileName);
                        // Only a KMZ with a 'doc.kml' entry produces the file; otherwise
                        // File.Exists is false and the handler ends without a message.
                        SaveBufferToKmlFile(rtMapDef.KmzFile, tempKmlPath);
                        if (File.Exists(tempKmlPath))
                        {
                            if (useSoleMethod)
                            {
                                string nextTempPath = Path.GetFileNameWithoutExtension(tbxMapFile.Text) + " KMZ_Output";
                                string nextTempFolderPath = Path.Combine(tempFolderPath, nextTempPath);
                                // Analysis runs write nothing, so nextTempFolderPath does not need
                                // to exist.
                                var resultList = SplitKmlIntoKmz(tempKmlPath, nextTempFolderPath, true);
                                if (resultList.Count > 0)
                                {
                                    content = string.Format("AnalyseKmlFirstLevel".GetLocalized(), resultList.Count);
                                    content += Environment.NewLine;
                                    // Lists at most four names: after the fourth, '...' is
                                    // appended and the loop stops. With six folders the dialog
                                    // shows four names and '...'; with exactly four it shows all
                                    // four and still appends '...'.
                                    int i = 0;
                                    foreach (string file in resultList)
                                    {
                                        // Formatierte Zeichenfolge erzeugen
                                        content = content + "\n" + file;
                                        i++;
                                        if (i == 4)
                                        {
                                            content = content + "\n" + "...";
                                            break;
                                        }
                                        
                                    }
                                    _dialogService.ShowDialogWithResultAsync(new DialogPar()
                                    {
                                        Content = content,
                                        DialogType = DialogType.Information,
                                        DialogIcon = DialogIcon.Information2,
                                        CanDownSize = false,
                                        CanMaximize = false,
                                        Width = 500,
                                        Height = 250
                                    }).ConfigureAwait(true);
                                }

                                // The second level is analysed whatever the first level found.
                                var resultDeepList = DeepSplitKmlIntoKmz(tempKmlPath, nextTempFolderPath, true);
                                if (resultDeepList.Count > 0)
                                {
                                    content = string.Format("AnalyseKmlSecondLevel".GetLocalized(), resultDeepList.Count);
                                    content += Environment.NewLine;
                                    int i = 0;
                                    foreach (string file in resultDeepList)
                                    {
                                        // Formatierte Zeichenfolge erzeugen
                                        content = content + "\n" + file;
                                        i++;
                                        if (i == 4)
                                        {
                                            content = content + "\n" + "...";
                                            break;
                                        }
                                    }

                                    _dialogService.ShowDialogWithResultAsync(new DialogPar()
                                    {
                                        Content = content,
                                        DialogType = DialogType.Information,
                                        DialogIcon = DialogIcon.Information2,
                                        CanDownSize = false,
                                        CanMaximize = false,
                                        Width = 500,
                                        Height = 300
                                    }).ConfigureAwait(true);
                                }

                                // Files are written only if at least one level found entries.
                                if (resultList.Count > 0 || resultDeepList.Count > 0)
                                {
                                    content = "CreatePhysicalFiles".GetLocalized() ?? "";
                                    content += System.Environment.NewLine;
                                    content += "TakeSomeTime".GetLocalized();
                                    result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                                    {
                                        Content = content,
                                        DialogType = DialogType.OkCancel,
                                        DialogIcon = DialogIcon.Information2,
                                        CanDownSize = false,
                                        CanMaximize = false,
                                        Width = 500
                                    }).ConfigureAwait(true).GetAwaiter().GetResult();
                                    // Only Ok starts writing; the wait cursor covers the write
                                    // runs.
                                    if (result == DialogResult.Ok)
                                    {
                                        try
                                        {
                                            Mouse.OverrideCursor = Cursors.Wait;
                                            var outputFolder = folderBrowserDialog1.SelectedPath;
                                            if (outputFolder != null)
                                            {
                                                string name = Path.GetFileNameWithoutExtension(tbxMapFile.Text) + " KMZ_Output";
                                                outputFolder = Path.Combine(outputFolder, name);
                                                Directory.CreateDirectory(outputFolder);
                                                // Each level is written only if its analysis found
                                                // entries. The write runs replace the analysis
                                                // lists, so level one now holds '.kml' file names
                                                // and level two placemark names.
                                                if (resultList.Count > 0)
                                                {
                                                    // Level one writes '<folder>.kmz' at the top of
                                                    // outputFolder and level two writes into '<folder>'
                                                    // subfolders, so top-level files and subfolders
                                                    // share a name, which AddTheFiles uses to pair them.
                                                    resultList = SplitKmlIntoKmz(tempKmlPath, outputFolder);
                                                }
                                                if (resultDeepList.Count > 0)
                                                {
                                                    resultDeepList = DeepSplitKmlIntoKmz(tempKmlPath, outputFolder);
                                                }

                                                // Example: 3 folders and 12 placemarks give 15
                                                // files.
                                                int fileCount = resultList.Count + resultDeepList.Count;
                                                content = string.Format("KmlFilesCreated".GetLocalized(), fileCount);
                                                content += Environment.NewLine;
                                                content = content + "OutputFolder".GetLocalized() + ": " + outputFolder;
                                                _dialogService.ShowDialogWithResultAsync(new DialogPar()
                                                {
                                                    Content = content,
                                                    DialogType = DialogType.Information,
                                                    DialogIcon = DialogIcon.Information2,
                                                    CanDownSize = false,
                                                    CanMaximize = false,
                                                    Width = 600,
                                                    Height = 300
                                                }).ConfigureAwait(true);
                                            }

                                           
                                            
                                            // The cursor is reset before AddTheFiles, which sets
                                            // and resets its own wait cursor.
                                            Mouse.OverrideCursor = null;


                                            // add files at the end 
                                            AddTheFiles(resultList, resultDeepList, outputFolder);

                                        }
                                        catch (Exception)
                                        {
                                            // Any exception from writing or from AddTheFiles lands
                                            // here; KMZ files written before it stay on disk.
                                            _dialogService.ShowDialogWithResultAsync(new DialogPar()
                                            {
                                                Content = "CreatePhysicalFilesError".GetLocalized(),
                                                DialogType = DialogType.Information,
                                                CanMaximize = false,
                                                CanResize = false,
                                                DialogIcon = DialogIcon.Error
                                            }).ConfigureAwait(true);
                                            Mouse.OverrideCursor = null;
                                        }

                                    }

                              
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offers to add the KMZ files in outputFolder to MapRangesList. Every top-level '*.kmz'
        /// becomes a level-0 entry; with AddUpToLevel 1, the KMZ files in the subfolder named like
        /// that entry follow it as level-1 entries. The two lists only feed AddLinkedMapFiles; the
        /// entries themselves come from the files found on disk. Returns true on every path.
        /// </summary>
        private bool AddTheFiles(List<string> kmlFileList, List<string> kmlDeepFileList, string outputFolder)
        {
            bool returnValue = true;
            string content = "AskForAddLinkedMapFiles".GetLocalized();

            var result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = content,
                    DialogType = DialogType.OkCancel,
                    DialogIcon = DialogIcon.Information2,
                    CanDownSize = false,
                    CanMaximize = false,
                    Width = 500
                }).ConfigureAwait(true).GetAwaiter().GetResult();
            
            // Cancel here adds nothing and leaves MapRangesList as it was.
            if (result == DialogResult.Ok)
            {
                AddLinkedMapFiles uc = new AddLinkedMapFiles();
                uc.SetData(kmlFileList, kmlDeepFileList, outputFolder);
               
                var dialog = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = uc,
                    Height = 480,
                    Width = 600,
                    DialogType = DialogType.OkCancel,
                    CanResize = false,
                    CanMaximize = false,
                    
                }).ConfigureAwait(true);

                // Any result other than Cancel counts as acceptance.
                if (dialog.GetAwaiter().GetResult() != DialogResult.Cancel)
                {
                    // GetData runs before DeleteBeforeImport and AddUpToLevel are read.
                    uc.GetData();
                    if (uc.DeleteBeforeImport)
                    {
                        // Clearing happens before any file is read, so a later failure leaves an
                        // emptied list.
                        DeleteAllMapFiles();
                    }

                    if (rtMapDef.MapRangesList == null)
                    {
                        rtMapDef.MapRangesList = new List<MapRanges>();
                    }

                    // Colour-prompt state shared by all files of this run; see the prompt branch
                    // below.
                    bool applyColors = false;
                    bool cancelColors = false;
                    bool applyToAll = false;
                    bool cancelToAll = false;

                    Mouse.OverrideCursor = Cursors.Wait;
                    // Only files directly in outputFolder; the per-folder subdirectories are
                    // handled through AddUpToLevel.
                    string[] fileEntries = Directory.GetFiles(outputFolder,
                        "*.kmz",
                        SearchOption.TopDirectoryOnly);
                    foreach (var item in fileEntries)
                    {
                        string fileNameNoExtension = string.Empty;
                        // Percentage comes from the main map; SvgName holds the full path only
                        // until the short name replaces it below.
                        MapRanges mapRangeTemp = new MapRanges()
                        {
                            SvgName = item,
                            Percentage = rtMapDef.MapRanges.Percentage,
                            DrilldownLevel = 0
                        };
                        using (FileStream fmStream = File.Open(item, FileMode.Open))
                        {
                            mapRangeTemp.SvgBytes = new byte[fmStream.Length];
                            fmStream.Read(mapRangeTemp.SvgBytes, 0, (int)fmStream.Length);
                        }

                        if (mapRangeTemp.SvgBytes != null)
                        {
                            // A non-zip file shows IsZipFile's error dialog and is skipped; the
                            // loop goes on with the next file.
                            if (IsZipFile(mapRangeTemp.SvgBytes))
                            {
                                // save SvgName without extension
                                fileNameNoExtension = Path.GetFileNameWithoutExtension(item).Replace(".", null);
                                // Colours are offered only when the main map has ranges and the
                                // user has not declined for all. Example with three files: Ok on
                                // the first prompt, then Ok on 'for all', sets applyColors, so
                                // files two and three take the colours without asking. Cancel,
                                // then Ok on 'cancel for all', sets cancelColors and stops all
                                // further prompts. Declining either 'for all' question repeats the
                                // first prompt for the next file.
                                if (rtMapDef.MapRanges.Ranges.Count > 0 && cancelColors == false)
                                {
                                    if (applyColors)
                                    {
                                        mapRangeTemp.Ranges = rtMapDef.MapRanges.Ranges;
                                        mapRangeTemp.DefaultColor = rtMapDef.MapRanges.DefaultColor;
                                    }
                                    else
                                    {
                                        // The file name is appended after localizing;
                                        // string.Format then fills the range count into the
                                        // localized text.
                                        string questionContent = "ApplyColorsFromMainMap".GetLocalized() +
                                                                 $" \n\n {"FileName".GetLocalized()}: '{fileNameNoExtension}'";
                                        result =
                                            _dialogService.ShowDialogWithResultAsync(new DialogPar()
                                            {
                                                Content = string.Format(questionContent, rtMapDef.MapRanges.Ranges.Count),
                                                DialogType = DialogType.OkCancel,
                                                DialogIcon = DialogIcon.Information2,
                                                CanDownSize = false,
                                                CanMaximize = false,
                                                Width = 500
                                            }).ConfigureAwait(true).GetAwaiter().GetResult();

                                        if (result == DialogResult.Ok)
                                        {
                                            // The 'for all' question is asked at most once per
                                            // run, through applyToAll, and only when there is more
                                            // than one file.
                                            if (!applyToAll && fileEntries.Length > 1)
                                            {
                                                questionContent = "ApplyColorsFromMainMapForAll".GetLocalized() ?? "";
                                                var dialogResult = _dialogService.ShowDialogWithResultAsync(
                                                    new DialogPar()
                                                    {
                                                        Content = string.Format(questionContent, rtMapDef.MapRanges.Ranges.Count),
                                                        DialogType = DialogType.OkCancel,
                                                        DialogIcon = DialogIcon.Information2,
                                                        CanDownSize = false,
                                                        CanMaximize = false,
                                                        Width = 500
                                                    }).ConfigureAwait(true);

                                                if (dialogResult.GetAwaiter().GetResult() == DialogResult.Ok)
                                                {
                                                    applyColors = true;
                                                }

                                                applyToAll = true;
                                            }

                                            // The current file takes the colours whether or not
                                            // the 'for all' answer was Ok.
                                            mapRangeTemp.Ranges = rtMapDef.MapRanges.Ranges;
                                            mapRangeTemp.DefaultColor = rtMapDef.MapRanges.DefaultColor;
                                        }
                                        else
                                        {
                                            // Like the apply side, the 'cancel for all' question
                                            // is asked at most once per run, through cancelToAll.
                                            if (!cancelToAll && fileEntries.Length > 1)
                                            {
                                                questionContent = "CancelColorsFromMainMapForAll".GetLocalized() ?? "";
                                                result =
                                                    _dialogService.ShowDialogWithResultAsync(new DialogPar()
                                                    {
                                                        Content = string.Format(questionContent, rtMapDef.MapRanges.Ranges.Count),
                                                        DialogType = DialogType.OkCancel,
                                                        DialogIcon = DialogIcon.Information2,
                                                        CanDownSize = false,
                                                        CanMaximize = false,
                                                        Width = 500
                                                    }).ConfigureAwait(true).GetAwaiter().GetResult();

                                                if (result == DialogResult.Ok)
                                                {
                                                    cancelColors = true;
                                                }

                                                cancelToAll = true;
                                            }
                                        }
                                    }
                                }

                                // A name already present gets the count of entries with exactly
                                // that name appended: adding 'North' while one 'North' exists
                                // stores 'North1'.
                                var mapRanges =
                                    rtMapDef.MapRangesList.Where(x => x.SvgName.Equals(fileNameNoExtension));
                                if (mapRanges.Count() > 0)
                                {
                                    fileNameNoExtension = $"{fileNameNoExtension}{mapRanges.Count()}";
                                }

                                mapRangeTemp.SvgName = fileNameNoExtension;
                                rtMapDef.MapRangesList.Add(mapRangeTemp);
                                // The level-1 import for this file runs only when AddUpToLevel is
                                // exactly 1.
                                if (uc.AddUpToLevel == 1)
                                {

                                // check if subdirectory exists
                                string outputFolderLevelOne = Path.Combine(outputFolder, fileNameNoExtension);
                                    // The subfolder is looked up by the final entry name, after
                                    // dot removal and any number suffix; DeepSplitKmlIntoKmz named
                                    // it after the sanitized folder name, so the two match when
                                    // those steps changed nothing.
                                    if (Directory.Exists(outputFolderLevelOne))
                                    {
                                        // find all files in subdirectory
                                        string[] fileEntries2 = Directory.GetFiles(outputFolderLevelOne, "*kmz",
                                            SearchOption.TopDirectoryOnly);
                                        // Pattern '*kmz' matches any name ending in 'kmz'.
                                        foreach (var item2 in fileEntries2)
                                        {
                                            mapRangeTemp = new MapRanges()
                                            {
                                                SvgName = item2,
                                                Percentage = rtMapDef.MapRanges.Percentage,
                                                DrilldownLevel = 1
                                            };
                                            // Bytes are read whole, as for level-0 files.
                                            using (FileStream fmStream = File.Open(item2, FileMode.Open))
                                            {
                                                mapRangeTemp.SvgBytes = new byte[fmStream.Length];
                                                fmStream.Read(mapRangeTemp.SvgBytes, 0, (int)fmStream.Length);
                                            }

                                            if (mapRangeTemp.SvgBytes != null)
                                            {
                                                if (IsZipFile(mapRangeTemp.SvgBytes))
                                                {
                                                    fileNameNoExtension = Path.GetFileNameWithoutExtension(item2)
                                                        .Replace(".", null);
                                                    // Level-1 entries never prompt: they take the
                                                    // colours only if a 'for all' answer has already set
                                                    // applyColors.
                                                    if (rtMapDef.MapRanges.Ranges.Count > 0 && cancelColors == false)
                                                    {
                                                        if (applyColors)
                                                        {
                                                            mapRangeTemp.Ranges = rtMapDef.MapRanges.Ranges;
                                                            mapRangeTemp.DefaultColor = rtMapDef.MapRanges.DefaultColor;
                                                        }
                                                    }
                                                    // Level-1 names are numbered against the whole list,
                                                    // level-0 entries included.
                                                    mapRanges =
                                                        rtMapDef.MapRangesList.Where(x =>
                                                            x.SvgName.Equals(fileNameNoExtension));
                                                    if (mapRanges.Count() > 0)
                                                    {
                                                        fileNameNoExtension = $"{fileNameNoExtension}{mapRanges.Count()}";
                                                    }

                                                    mapRangeTemp.SvgName = fileNameNoExtension;
                                                    // Level-1 entries are appended right after their
                                                    // level-0 entry, so the list keeps each parent
                                                    // followed by its children.
                                                    rtMapDef.MapRangesList.Add(mapRangeTemp);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The grid is rebuilt once, after all files.
                    FillMapRangesItems();
                    Mouse.OverrideCursor = null;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Adds one or more KMZ files picked by the user as linked map files, with the same colour
        /// prompts and duplicate-name numbering as AddTheFiles. DrilldownLevel is not set here, so
        /// new entries keep MapRanges' default level.
        /// </summary>
        private void btnAddMapFile_Click(object sender, RoutedEventArgs e)
        {
            if (rtMapDef.MapRangesList == null)
            {
                rtMapDef.MapRangesList = new List<MapRanges>();
            }

            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Set filter for file extension and default file extension
            openFileDialog.DefaultExt = ".kmz";
            openFileDialog.Filter = "KMZ (.kmz)|*.kmz";
            openFileDialog.Multiselect = true;
            // Display OpenFileDialog by calling ShowDialog method
            Nullable<bool> result = openFileDialog.ShowDialog();

            // Get the selected file name and display in a TextBox
            if (result == true)
            {
                // Colour-prompt state shared across all selected files, used as in AddTheFiles.
                bool applyColors = false;
                bool cancelColors = false;
                bool applyToAll = false;
                bool cancelToAll = false;

                foreach (var file in openFileDialog.FileNames)
                {
                    MapRanges mapRangeTemp = new MapRanges()
                    {
                        SvgName = file,
                        Percentage = rtMapDef.MapRanges.Percentage
                    };
                    // Open document
                    Mouse.OverrideCursor = Cursors.Wait;
                    // The wait cursor set above covers the read; both paths below reset it before
                    // any dialog opens.
                    using (FileStream fmStream = File.Open(file, FileMode.Open))
                    {
                        mapRangeTemp.SvgBytes = new byte[fmStream.Length];
                        fmStream.Read(mapRangeTemp.SvgBytes, 0, (int)fmStream.Length);
                    }

                    if (mapRangeTemp.SvgBytes != null)
                    {
                        // A non-zip file ends the whole loop: files before it are already in
                        // MapRangesList, files after it are not read, and the grid rebuild at the
                        // end is not reached.
                        if (!IsZipFile(mapRangeTemp.SvgBytes))
                        {
                            Mouse.OverrideCursor = null;
                            return;
                        }
                        Mouse.OverrideCursor = null;
                        // save SvgName without extension
                        string name = Path.GetFileNameWithoutExtension(file).Replace(".", null);
                        // Same prompt rules as in AddTheFiles; the 'for all' questions only appear
                        // for a multi-file selection.
                        if (rtMapDef.MapRanges.Ranges.Count > 0 && cancelColors == false)
                        {
                            if (applyColors)
                            {
                                mapRangeTemp.Ranges = rtMapDef.MapRanges.Ranges;
                                mapRangeTemp.DefaultColor = rtMapDef.MapRanges.DefaultColor;
                            }
                            else
                            {
                                string content = "ApplyColorsFromMainMap".GetLocalized() +
                                                 $" \n\n {"FileName".GetLocalized()}: '{name}'";
                                var applyResult =
                                    _dialogService.ShowDialogWithResultAsync(new DialogPar()
                                    {
                                        Content =
                                            string.Format(content, rtMapDef.MapRanges.Ranges.Count),
                                        DialogType = DialogType.OkCancel,
                                        DialogIcon = DialogIcon.Information2,
                                        CanDownSize = false,
                                        CanMaximize = false,
                                        Width = 500
                                    }).ConfigureAwait(true).GetAwaiter().GetResult();

                                if (applyResult == DialogResult.Ok)
                                {
                                    if (!applyToAll && openFileDialog.FileNames.Length > 1)
                                    {
                                        content = "ApplyColorsFromMainMapForAll".GetLocalized() ?? "";
                                        var dialogResult = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                                        {
                                            Content = string.Format(content,
                                                rtMapDef.MapRanges.Ranges.Count),
                                            DialogType = DialogType.OkCancel,
                                            DialogIcon = DialogIcon.Information2,
                                            CanDownSize = false,
                                            CanMaximize = false,
                                            Width = 500
                                        }).ConfigureAwait(true);
                                        if (dialogResult.GetAwaiter().GetResult() == DialogResult.Ok)
                                        {
                                            applyColors = true;
                                        }

                                        applyToAll = true;
                                    }

                                    mapRangeTemp.Ranges = rtMapDef.MapRanges.Ranges;
                                    mapRangeTemp.DefaultColor = rtMapDef.MapRanges.DefaultColor;
                                }
                                else
                                {
                                    if (!cancelToAll && openFileDialog.FileNames.Length > 1)
                                    {
                                        content = "CancelColorsFromMainMapForAll".GetLocalized() ?? "";
                                        var cancelResult = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                                        {
                                            Content = string.Format(content,
                                                rtMapDef.MapRanges.Ranges.Count),
                                            DialogType = DialogType.OkCancel,
                                            DialogIcon = DialogIcon.Information2,
                                            CanDownSize = false,
                                            CanMaximize = false,
                                            Width = 500
                                        }).ConfigureAwait(true).GetAwaiter().GetResult();
                                        if (cancelResult == DialogResult.Ok)
                                        {
                                            cancelColors = true;
                                        }

                                        cancelToAll = true;
                                    }
                                }
                            }
                        }

                        // Example: picking 'Lake.kmz' while one 'Lake' entry exists stores
                        // 'Lake1'.
                        var mapRanges = rtMapDef.MapRangesList.Where(x => x.SvgName.Equals(name));
                        if (mapRanges.Count() > 0)
                        {
                            name = $"{name}{mapRanges.Count()}";
                        }
                        mapRangeTemp.SvgName = name;
                        rtMapDef.MapRangesList.Add(mapRangeTemp);
                    }
                }

                // The grid is rebuilt once, after all selected files.
                FillMapRangesItems();
            }
        }

        /// <summary>
        /// Reports whether the bytes open as a zip archive; ZipArchive in its default read mode
        /// reads the archive directory on construction, so non-zip or damaged data throws there. On
        /// failure it resets the wait cursor, starts an error dialog without waiting for it, and
        /// returns false.
        /// </summary>
        private bool IsZipFile(byte[] fileContent)
        {
            var buff = new MemoryStream(fileContent);
            try
            {
                using var archive = new ZipArchive(buff);
                var entry = archive.Entries.FirstOrDefault(x => x.Name.EndsWith(".kml"));
            }
            catch
            {
                Mouse.OverrideCursor = null;
                _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    Content = "WrongDataType".GetLocalized(),
                    DialogType = DialogType.Information,
                    DialogIcon = DialogIcon.Error,
                    CanDownSize = false,
                    CanMaximize = false
                }).ConfigureAwait(true);
                // Callers only need the false result; the user has already been told through the
                // dialog.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the row's MapRanges object from the list by reference, then rebuilds the grid;
        /// remove stays disabled until a new row is selected.
        /// </summary>
        private void RemoveMapFile(object sender, RoutedEventArgs e)
        {
            if (mapsDataGrid.SelectedItem is MapDrillDownInfos selectedItem)
            {
                rtMapDef.MapRangesList.Remove(selectedItem.MapRanges);
                mapsDataGrid.SelectedItem = null;
                removeMapButton.IsEnabled = false;
                FillMapRangesItems();
            }
        }

        /// <summary>
        /// Used by the delete-all button and by AddTheFiles when DeleteBeforeImport is set. A null
        /// list stays null.
        /// </summary>
        private void DeleteAllMapFiles()
        {
            rtMapDef.MapRangesList?.Clear();
            mapsDataGrid.SelectedItem = null;
            removeMapButton.IsEnabled = false;
            FillMapRangesItems();
        }

        /// <summary>
        /// Asks for confirmation; only Ok clears the list.
        /// </summary>
        private void btnDeleteAllMapFiles_Click(object sender, RoutedEventArgs e)
        {
            // ask for deleting all entries
            var result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = "DeleteAllEntries".GetLocalized(),
                DialogType = DialogType.OkCancel,
                DialogIcon = DialogIcon.Information2,
                CanDownSize = false,
                CanMaximize = false,
                Width = 500
            }).ConfigureAwait(true).GetAwaiter().GetResult();
            if (result == DialogResult.Ok)
            {
                DeleteAllMapFiles();
            }
        }

        /// <summary>
        /// Move-up needs a row above and move-down a row below; indices are grid positions, matched
        /// to MapRangesList through FillMapRangesItems' order.
        /// </summary>
        private void mapsDataGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            btnEdit.IsEnabled = removeMapButton.IsEnabled = mapsDataGrid.SelectedItem != null;
            btnMoveDown.IsEnabled = mapsDataGrid.SelectedIndex < rtMapDef.MapRangesList.Count - 1;
            btnMoveUp.IsEnabled = mapsDataGrid.SelectedIndex > 0;
        }

        /// <summary>
        /// Always reports the data as valid; no check is made here.
        /// </summary>
        public bool CheckUpdateData()
        {
            return true;
        }

        // open MapOptions for selected item
        private void EditMapRanges(object sender, RoutedEventArgs e)
        {
            // The clicked control's DataContext is the row's MapDrillDownInfos, so the clicked row
            // is edited even if another row is selected.
            MapDrillDownInfos selectedItem = (MapDrillDownInfos)((FrameworkElement)sender).DataContext;
            // IndexOf compares with the list entries to find the slot written back after the
            // dialog.
            int listIndex = rtMapDef.MapRangesList.IndexOf(selectedItem.MapRanges);

            // The provider receives both the whole map definition and the row's MapRanges;
            // MapOptionsDefinition reads and writes through it.
            LinkedMapDefinitionSettingsProvider settingsProvider =
                new LinkedMapDefinitionSettingsProvider(rtMapDef, selectedItem.MapRanges);
            MapOptionsDefinition mod = new MapOptionsDefinition();
            mod.MapDefinitionSettings = settingsProvider;
            mod.StarGenSettings = rtStarGenSettings;
            mod.Init(selectedItem.Name);
            var result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
            {
                Content = mod,
                DialogType = DialogType.SaveCancel,
                CanDownSize = false,
                CanMaximize = false,
                Height = 580,
                Width = 650
            }).ConfigureAwait(true).GetAwaiter().GetResult();

            // Only Ok writes back; any other answer leaves the entry untouched.
            if (result == DialogResult.Ok)
            {
                // UpdateMapDef runs first so MapDefinitionSettings.MapRanges holds the edited
                // values copied below.
                mod.UpdateMapDef();
                ((MapDrillDownInfos)((FrameworkElement)sender).DataContext)
                    .MapRanges = selectedItem.MapRanges = mod.MapDefinitionSettings.MapRanges;
                ((MapDrillDownInfos)((FrameworkElement)sender).DataContext)
                    .MapRanges.StartLattitude = mod.MapDefinitionSettings.MapRanges.StartLattitude;
                ((MapDrillDownInfos)((FrameworkElement)sender).DataContext)
                    .MapRanges.StartLongitude = mod.MapDefinitionSettings.MapRanges.StartLongitude;
                ((MapDrillDownInfos)((FrameworkElement)sender).DataContext)
                    .MapRanges.Zoom = mod.MapDefinitionSettings.MapRanges.Zoom;
                // listIndex was taken from the list entry of the clicked row before the dialog,
                // so it addresses the matching MapRanges here. The grid copy was already replaced
                // above, so both views point at the edited object.
                rtMapDef.MapRangesList[listIndex] = mod.MapDefinitionSettings.MapRanges;
                rtMapDef.MapRangesList[listIndex].StartLongitude =
                    mod.MapDefinitionSettings.MapRanges.StartLongitude;
                rtMapDef.MapRangesList[listIndex].StartLattitude =
                    mod.MapDefinitionSettings.MapRanges.StartLattitude;
                rtMapDef.MapRangesList[listIndex].Zoom =
                    mod.MapDefinitionSettings.MapRanges.Zoom;
            }
        }

        /// <summary>
        /// Replaces the file behind the selected row while keeping its settings: only SvgName and
        /// SvgBytes change. The new name is the file name without extension, without the dot
        /// removal and duplicate numbering used when adding.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Set filter for file extension and default file extension
            openFileDialog.DefaultExt = ".kmz";
            openFileDialog.Filter = "KMZ (.kmz)|*.kmz";

            // Display OpenFileDialog by calling ShowDialog method
            Nullable<bool> result = openFileDialog.ShowDialog();

            // Get the selected file name and display in a TextBox
            if (result == true)
            {
                // The entry is taken at the grid's SelectedIndex, which relies on grid rows and
                // list entries sharing their order.
                if (rtMapDef.MapRangesList?.Count > mapsDataGrid.SelectedIndex)
                {
                    MapRanges mapRangeTemp = rtMapDef.MapRangesList[mapsDataGrid.SelectedIndex];
                    // Open document
                    byte[] svgBytesTemp;
                    using (FileStream fmStream = File.Open(openFileDialog.FileName, FileMode.Open))
                    {
                        svgBytesTemp = new byte[fmStream.Length];
                        fmStream.Read(svgBytesTemp, 0, (int)fmStream.Length);
                    }

                    // The zip check runs only when the entry already holds bytes; an entry without
                    // bytes takes the new file unchecked.
                    if (mapRangeTemp.SvgBytes != null && !IsZipFile(svgBytesTemp))
                    {
                        return;
                    }

                    mapRangeTemp.SvgName = Path.GetFileNameWithoutExtension(openFileDialog.SafeFileName);
                    mapRangeTemp.SvgBytes = svgBytesTemp;
                    // Rebuilding the grid shows the new name in the edited row.
                    FillMapRangesItems();
                }
            }
        }

        /// <summary>
        /// Standard dispose pattern; the finalizer call is suppressed after the handle is released.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// pmDisposing is true when called from Dispose(); the handle is released only then, and
        /// rtDisposed turns repeat calls into no-ops.
        /// </summary>
        private void Dispose(bool pmDisposing)
        {
            if (!rtDisposed)
            {
                if (pmDisposing)
                {
                    rtHandle.Dispose();
                }

                rtDisposed = true;
            }
        }

        /// <summary>
        /// SfDataGrid row indices include the header row, so list index 2 is scrolled to as grid
        /// row 3.
        /// </summary>
        private void ScrollSelectedRowIntoView()
        {
            if (mapsDataGrid.SelectedIndex > -1)
            {
                mapsDataGrid.ScrollInView(new Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex(mapsDataGrid.SelectedIndex + 1, 0));
            }
        }

        /// <summary>
        /// Swaps the selected entry with the one above in MapRangesList and keeps it selected.
        /// Example: selection at 3 swaps entries 2 and 3 and selects 2. Index 0 is not reached
        /// through the button, because SelectionChanged disables it there.
        /// </summary>
        private void btnMoveUp_Click(object sender, RoutedEventArgs e)
        {
            if (mapsDataGrid.SelectedItems.Count == 1)
            {
                int maprangesIndex = mapsDataGrid.SelectedIndex;
                if (maprangesIndex <= rtMapDef.MapRangesList.Count - 1)
                {
                    // The grid is detached while the list changes and rebound after the rebuild,
                    // then the selection is restored.
                    mapsDataGrid.ItemsSource = null;
                    MapRanges mapRanges = rtMapDef.MapRangesList[maprangesIndex - 1];
                    rtMapDef.MapRangesList[maprangesIndex - 1] = rtMapDef.MapRangesList[maprangesIndex];
                    rtMapDef.MapRangesList[maprangesIndex] = mapRanges;
                    FillMapRangesItems();
                    mapsDataGrid.ItemsSource = _mapsDrillDownInfos;
                    mapsDataGrid.SelectedIndex = maprangesIndex - 1;
                    ScrollSelectedRowIntoView();
                }
            }
        }

        /// <summary>
        /// Swaps the selected entry with the one below and keeps it selected.
        /// </summary>
        private void btnMoveDown_Click(object sender, RoutedEventArgs e)
        {
            if (mapsDataGrid.SelectedItems.Count == 1)
            {
                int maprangesIndex = mapsDataGrid.SelectedIndex;
                // Keeps the last row from moving: with 5 entries, index 4 fails 4 < 4.
                if (maprangesIndex < rtMapDef.MapRangesList.Count - 1)
                {
                    mapsDataGrid.ItemsSource = null;
                    MapRanges mapRanges = rtMapDef.MapRangesList[maprangesIndex + 1];
                    rtMapDef.MapRangesList[maprangesIndex + 1] = rtMapDef.MapRangesList[maprangesIndex];
                    rtMapDef.MapRangesList[maprangesIndex] = mapRanges;
                    mapsDataGrid.ItemsSource = _mapsDrillDownInfos;
                    FillMapRangesItems();
                    mapsDataGrid.SelectedIndex = maprangesIndex + 1;
                    ScrollSelectedRowIntoView();
                }
            }
        }

        /// <summary>
        /// Replaces MapRangesList with a new list ordered by SvgName using the default
        /// culture-aware string comparison; OrderBy is stable, so equal names keep their order.
        /// </summary>
        private void btnSort_Click(object sender, RoutedEventArgs e)
        {
            if (rtMapDef.MapRangesList.Count > 1)
            {
                rtMapDef.MapRangesList =
                    rtMapDef.MapRangesList.OrderBy(r => r.SvgName).ToList();
                FillMapRangesItems();
            }

            // The move buttons stay disabled after sorting until a new selection enables them.
            btnMoveDown.IsEnabled = false;
            btnMoveUp.IsEnabled = false;
        }

        /// <summary>
        /// Marking Enter as handled stops the grid's own Enter-key handling.
        /// </summary>
        private void mapsDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && sender is Syncfusion.UI.Xaml.Grid.SfDataGrid)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// A double-click on a cell's text opens a rename dialog for the selected entry's display
        /// name.
        /// </summary>
        private void mapsDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // This is work for DoubleClick on a TextBlock cell
            var textBlock = e.OriginalSource as TextBlock;
            if (textBlock != null)
            {
                // TextBlocks narrower than 60 units are ignored, so double-clicks on narrow cells
                // do nothing.
                if (textBlock.ActualWidth < 60)
                {
                    return;
                }
                // The entry is taken at the grid's SelectedIndex, which relies on grid rows and
                // list entries sharing their order.
                var dto = rtMapDef.MapRangesList[mapsDataGrid.SelectedIndex];
                // The dialog starts from the alternative name when one is set, otherwise from
                // SvgName.
                string name = !string.IsNullOrEmpty(dto.SvgNameAlternative)
                    ? dto.SvgNameAlternative
                    : dto.SvgName;
                GalmeVo.WPF.CommonControls.Controls.Common.SimpleAddOrRename sar =
                    new GalmeVo.WPF.CommonControls.Controls.Common.SimpleAddOrRename("AddMapping");
           
                sar.Init(name, false, "");
                var result = _dialogService.ShowDialogWithResultAsync(new DialogPar()
                {
                    DialogType = DialogType.OkCancel,
                    Content = sar,
                    Width = 500,
                    Height = 250,
                    CanResize = false,
                    CanMaximize = false
                }).ConfigureAwait(true).GetAwaiter().GetResult();

                if (result == DialogResult.Ok)
                {
                   // Only SvgNameAlternative changes; SvgName, which duplicate checks and sorting
                   // use, keeps its value.
                   dto.SvgNameAlternative = sar.GetData();
                   FillMapRangesItems();
                }
            }
        }

        private void mapsDataGrid_CurrentCellEndEdit(object sender, Syncfusion.UI.Xaml.Grid.CurrentCellEndEditEventArgs e)
        {
            // Reacts only to edits in column 3; other columns are left to the grid's binding.
            if (e.RowColumnIndex.ColumnIndex == 3)
            {
                var dto = rtMapDef.MapRangesList[mapsDataGrid.SelectedIndex];
                var info = Syncfusion.UI.Xaml.Grid.Helpers.SelectionHelper.GetGridCellInfo(mapsDataGrid, e.RowColumnIndex);
                if (info != null)
                {
                    // The edited value is read from the row's MapDrillDownInfos and copied to the
                    // list entry at the selected index before the grid is rebuilt.
                    dto.DrilldownLevel = ((MapDrillDownInfos)info.RowData).DrilldownLevel;
                    FillMapRangesItems();
                }
            }
        }

        private void tbxMapFile_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The button is enabled by the text alone; the click handler also checks that KmzFile
            // holds bytes.
            btnAnalyseKmzFile.IsEnabled = !string.IsNullOrEmpty(tbxMapFile.Text);
        }
    }
}
