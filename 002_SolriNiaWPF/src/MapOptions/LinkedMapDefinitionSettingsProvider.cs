using PrinoVia.Helpers;
using CalvoVia.Controls.Map;

namespace SolriNia.WPF.MapOptions
{
    /// <summary>
    /// Provides an implementation to get and set the general map definition settings for a linked map view.
    /// </summary>
    public class LinkedMapDefinitionSettingsProvider : IMapDefinitionSettingsProvider
    {
        #region Private Fields

        /// <summary>
        /// The map ranges of the linked map.
        /// </summary>
        private readonly MapRanges _linkedMap;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Getter for the <see cref="PresMapDef"/> of the respective linked map.
        /// </summary>
        public PresMapDef MapDef { get; }

        /// <summary>
        /// Setter/Getter of the starting lattitude
        /// </summary>
        public double StartLattitude
        {
            get
            {
                // Start position, zoom and coordinate checks come from the cloned ranges, not from
                // MapDef, so they stay independent of the main map values.
                return _linkedMap.StartLattitude;
            }
            set
            {
                _linkedMap.StartLattitude = value;
            }
        }

        /// <summary>
        /// Setter/Getter of the starting longitude.
        /// </summary>
        public double StartLongitude
        {
            get
            {
                return _linkedMap.StartLongitude;
            }
            set
            {
                _linkedMap.StartLongitude = value;
            }
        }

        /// <summary>
        /// Setter/Getter of the zoom setting
        /// </summary>
        public double Zoom
        {
            get
            {
                return _linkedMap.Zoom;
            }
            set
            {
                _linkedMap.Zoom = value;
            }
        }

        /// <summary>
        /// Setter/Getter for the check coordinates setting.
        /// </summary>
        public bool CheckCoordinates
        {
            get
            {
                return _linkedMap.CheckCoordinates;
            }
            set
            {
                _linkedMap.CheckCoordinates = value;
            }
        }

        /// <summary>
        /// Getter for the <see cref="MapRanges"/>.
        /// </summary>
        /// <remarks>
        /// It is a copy of the saved <see cref="MapRanges"/>, that way changes in the set are not directly made in the <see cref="MapRanges"/>.
        /// </remarks>
        public MapRanges MapRanges => _linkedMap;

        /// <summary>
        /// Setter/Getter of the respective table resource ID.
        /// </summary>
        public string TableResourceID
        {
            get
            {
                // Unlike the other settings, the table resource ID is written directly to the
                // shared MapDef, so this change is not held on the copy.
                return MapDef.TableResourceID;
            }
            set
            {
                MapDef.TableResourceID = value;
            }

        }

        /// <summary>
        /// Setter/Getter of the map style used in the linked map.
        /// </summary>
        public EMapStyle MapStyle { get; set; }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Default constructor of the <see cref="LinkedMapDefinitionSettingsProvider"/>, that sets the respective <see cref="PresMapDef"/>.
        /// </summary>
        /// <remarks>
        /// Copies the <paramref name="linkedMap"/>'s <see cref="MapRanges"/>, to ensure that changes made through the set property are not directly updated to the <see cref="MapRanges"/>
        /// and not discarded when the settings view is closed.
        /// </remarks>
        /// <param name="mapDef">The respective <see cref="PresMapDef"/> definition.</param>
        /// <param name="linkedMap">The respective <see cref="MapRanges"/> of the linked map.</param>
        public LinkedMapDefinitionSettingsProvider(PresMapDef mapDef, MapRanges linkedMap)
        {
            MapDef = mapDef;
            // The clone is taken once here; edits through this provider change only the copy, and
            // the caller must read MapRanges back to keep them. Changes made to the source ranges
            // after construction are not seen.
            _linkedMap = ProtobufHelper.Clone(linkedMap);
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Does nothing, since the map definition of a linked map cannot be changed.
        /// </summary>
        public void CreateNewMapRanges() {}
        #endregion Public Methods
    }
}
