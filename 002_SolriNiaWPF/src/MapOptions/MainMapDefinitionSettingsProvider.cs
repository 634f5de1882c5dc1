using CalvoVia.Controls.Map;

namespace SolriNia.WPF.MapOptions
{
    /// <summary>
    /// Provides an implementation to get and set the general map definition settings for the main map view.
    /// </summary>
    public class MainMapDefinitionSettingsProvider : IMapDefinitionSettingsProvider
    {
        #region Public Properties

        /// <summary>
        /// Getter for the <see cref="PresMapDef"/> of the main map.
        /// </summary>
        public PresMapDef MapDef { get; }

        /// <summary>
        /// Setter/Getter of the starting lattitude
        /// </summary>
        public double StartLattitude
        {
            get
            {
                // Main map settings read and write the PresMapDef itself, unlike the linked
                // provider, which works on a cloned MapRanges.
                return MapDef.StartLattitude;
            }
            set
            {
                MapDef.StartLattitude = value;
            }
        }

        /// <summary>
        /// Setter/Getter of the starting longitude.
        /// </summary>
        public double StartLongitude
        {
            get
            {
                return MapDef.StartLongitude;
            }
            set
            {
                MapDef.StartLongitude = value;
            }

        }

        /// <summary>
        /// Setter/Getter of the zoom setting
        /// </summary>
        public double Zoom
        {
            get
            {
                return MapDef.Zoom;
            }
            set
            {
                MapDef.Zoom = value;
            }
        }

        /// <summary>
        /// Setter/Getter for the check coordinates setting.
        /// </summary>
        public bool CheckCoordinates
        {
            get
            {
                // Reads through the current MapRanges instance, so after CreateNewMapRanges this
                // reflects the fresh instance, not the earlier one.
                return MapDef.MapRanges.CheckCoordinates;
            }
            set
            {
                // Writes straight into the live ranges of the main map; there is no copy here, so
                // the change takes effect on the shared definition immediately.
                MapDef.MapRanges.CheckCoordinates = value;
            }
        }

        /// <summary>
        /// Setter/Getter for the table resource ID.
        /// </summary>
        public string TableResourceID
        {
            get
            {
                return MapDef.TableResourceID;
            }
            set
            {
                MapDef.TableResourceID = value;
            }

        }

        /// <summary>
        /// Getter for the <see cref="MapRanges"/> for the main map.
        /// </summary>
        public MapRanges MapRanges => MapDef.MapRanges;

        /// <summary>
        /// Setter/Getter of the map style used in the main map.
        /// </summary>
        public EMapStyle MapStyle
        {
            get
            {
                return MapDef.MapStyle;
            }
            set
            {
                MapDef.MapStyle = value;
            }
        }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Default constructor of the <see cref="MainMapDefinitionSettingsProvider"/>, that sets the <see cref="PresMapDef"/> of the main map.
        /// </summary>
        /// <param name="mapDef">PresMapDef of the main map.</param>
        public MainMapDefinitionSettingsProvider(PresMapDef mapDef)
        {
            // Holds the reference as given; every property setter mutates this same object, so
            // callers share all edits.
            MapDef = mapDef;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Resets the <see cref="MapRanges"/> of <see cref="MapDef"/> to a new instance of <see cref="MapRanges"/>.
        /// </summary>
        public void CreateNewMapRanges()
        {
            // Replaces the ranges object rather than clearing it, so anyone still holding the old
            // MapRanges, for example from the MapRanges property, keeps the stale instance and
            // CheckCoordinates then goes to the new one.
            MapDef.MapRanges = new MapRanges();
        }

        #endregion Public Methods
    }
}
