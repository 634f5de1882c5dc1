namespace GalmeVo.WPF.Localization.Localization {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    public partial class StringsToTranslate {
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zoom ähnelt.
        /// </summary>
        public static string ZoomInPercent {
            get {
                return ResourceManager.GetString("ZoomInPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ausgewählten Rasenabschnitt anzeigen ähnelt.
        /// </summary>
        public static string ZoomInPercentTooltip {
            get {
                return ResourceManager.GetString("ZoomInPercentTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zoom out ähnelt.
        /// </summary>
        public static string ZoomOutPage {
            get {
                return ResourceManager.GetString("ZoomOutPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Hundert Prozent ähnelt.
        /// </summary>
        public static string ZoomToHundred {
            get {
                return ResourceManager.GetString("ZoomToHundred", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Zuwachsrate ähnelt.
        /// </summary>
        public static string Zuwachsrate {
            get {
                return ResourceManager.GetString("Zuwachsrate", resourceCulture);
            }
        }
    }
}
