using System.Collections.Generic;
using GalmeVo.WPF.Presentation.MainPage;
using BelveRio.Infrastructure;
using CalvoVia.MetaInfos;

// ReSharper disable once CheckNamespace
namespace GalmeVo.WPF.Presentation.Scripts {
    public class PrjManager {
        private readonly StarMainPage _starMainPage;
        /// <summary>
        ///     Gets or sets the actpage name of the MApplication.
        /// </summary>
        /// <value>The actpagename.</value>
        public string ActPageName { get; set; }

        /// <summary>
        ///     Returns all Pages of the MainPage.
        /// </summary>
        public List<StarPage> Pages { get { return _starMainPage; } }
        public PrjManager(StarMainPage starMainPageIn) {
            _starMainPage = starMainPageIn;
            // Each main page gets only one session, created on first use, so later managers for
            // the same page share it.
            if (_starMainPage.LanravanSession == null) {
                _starMainPage.LanravanSession = new StarSession(_starMainPage);
            }
        }

        /// <summary>
        ///     Gets the session of the main page.
        /// </summary>
        public StarSession LanravanSession { get { return _starMainPage.LanravanSession; } }
    }

    public class StarSession {
        private StarMainPage starMainPage;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="starmainageIn">the main page</param>
        public StarSession(StarMainPage starmainageIn) {
            starMainPage = starmainageIn;
        }

        /// <summary>
        ///     Gets a cube by its name.
        /// </summary>
        /// <param name="database"></param>
        /// <param name="cubeid">The cubename.</param>
        /// <returns>The cube.</returns>
        public StarCube Cube(StarDatabase database, string cubeid) {
            return database.Cubes.GetCubeByID(cubeid);
        }

        public StarSession Session { get { return this; } }

        public StarDatabases ActiveDBSerializablepecs { get { return starMainPage.MetaData.Databases; } }
        /// <summary>
        ///     Access the cube by its caption
        /// </summary>
        /// <param name="caption">the name of the cube</param>
        /// <returns></returns>
        public StarCube StarCubeFromCaption(string caption) {
            return starMainPage.MetaData.Cubes.GetCubeByCaption(caption);
        }

        /// <summary>
        ///     Get the attribute
        /// </summary>
        /// <param name="element">the element</param>
        /// <returns>a collection of all attributes</returns>
        public StarElementCollection GetElementAttributes(StarElement element) {
            // The result holds the StarElement of each attribute in order; an element without
            // attributes gives an empty collection.
            var StarElementCollection = new StarElementCollection();
            if (element.Attributes != null) {
                foreach (var StarAttribute in element.Attributes) {
                    StarElementCollection.Add(StarAttribute.StarElement);
                }
            }

            return StarElementCollection;
        }

        /// <summary>
        ///     Imports a new cube.
        /// </summary>
        /// <param name="importName">The cubename.</param>
        /// <param name="dbName">The databasename.</param>
        /// <param name="dbIntType">The cube dimensiontype (2D or 3D)</param>
        /// <param name="cubeId">current cubeID if featched from cube-info</param>
        public async System.Threading.Tasks.Task<string[]> DoImport(string importName, string dbName, int dbIntType, string cubeId) {
            // The last two arguments are always false and null when the import runs from a script.
            return await starMainPage.DoImport(importName, dbName, dbIntType, cubeId,false,null);
        }

        /// <summary>
        ///     Access Key of an element
        /// </summary>
        /// <param name="keyindex">the currently active key in that dim</param>
        /// <param name="element">the element</param>
        /// <param name="xy">not used</param>
        public string GetElementkey(int keyindex, StarElement element, bool xy) {
            var returnValue = "";
            var OK = true;
            var dim = element.Dim;
            if (keyindex >= 0) {
                OK = false;
                if (element.Keys != null) {
                    // keyindex is treated as 1-based: 1 reads Keys[0]. The else branch falls back
                    // one position, e.g. with 2 keys, keyindex 3 reads Keys[1]. keyindex 0 matches
                    // neither branch and falls back to the caption.
                    if (keyindex >= 1 && keyindex - 1 < element.Keys.Count) {
                        returnValue = element.Keys[keyindex - 1];
                        OK = true;
                    }
                    else if ((keyindex - 2 < element.Keys.Count) && (keyindex > 1)) {
                        returnValue = element.Keys[keyindex - 2];
                        OK = true;
                    }

                    if (!OK) {
                        // Reached only when both bounds checks fail; the read then throws and the
                        // exception is swallowed, so the result stays empty.
                        try {
                            returnValue = element.Keys[keyindex - 1];
                        }
                        catch (System.Exception) {
                        }
                    }
                }

                // An empty or missing key falls back to the element's caption.
                if (string.IsNullOrEmpty(returnValue)) {
                    returnValue = element.Caption;
                }
            }

            // With a negative keyindex, returnValue stays empty, so this block always runs.
            if ((returnValue == "") || !OK) {
                var FoundOk = false;
                // Search for all dimension
                if (dim.Elements != null) {
                    // The dialog is shown only when no element in the dimension has keys at all.
                    // Its task is not awaited, so the method returns without waiting for the
                    // dialog.
                    foreach (var StarElement in dim.Elements) {
                        if (StarElement.Keys != null) {
                            FoundOk = true;
                        }
                    }
                }

                if (!FoundOk) {
                    starMainPage.DialogService.ShowContentDialogWithResultAsync("GetElementKey failed for element: "+element.Caption);
                }
            }

            return returnValue;
        }

    }

}
