/*
 * Builds the world-map layers for a map control. The two path methods compute the same path to
 * world1.shp, one as a layer's Uri string and one as a Uri object. The path is resolved from the
 * executing assembly's folder, not the working directory. GetWhiteSquare makes a standalone white
 * polygon sub-layer that covers the full coordinate range.
 */
using Syncfusion.UI.Xaml.Maps;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows;

namespace SolriNia.WPF.Map
{
    public static class MapHelper
    {
        public static ShapeFileLayer GetWorldMapFile()
        {
            ShapeFileLayer rpShapeFileLayerMap = new ShapeFileLayer { Name = "WorldMap" };
            // CodeBase is a file URI, so its Path part is unescaped (for example %20 becomes a
            // space) before the folder is taken from it.
            UriBuilder rpUri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            String rpPath = Path.GetDirectoryName(Uri.UnescapeDataString(rpUri.Path));
            // IndexOf finds the first "RUN" anywhere in the path, even inside a longer folder
            // name. For C:\src\RUN\bin, the prefix is C:\src\, and the file becomes
            // C:\src\GalmeVo.WPF\ShapeFiles\world1.shp.
            int rpRunPosition = rpPath.IndexOf("RUN");
            if (rpRunPosition == -1)
            {
                rpShapeFileLayerMap.Uri = rpPath + @"\ShapeFiles\world1.shp";
            }
            else
            {
                rpShapeFileLayerMap.Uri = rpPath.Substring(0, rpRunPosition) + @"GalmeVo.WPF\ShapeFiles\world1.shp";
            }
            return rpShapeFileLayerMap;
        }

        public static Uri GetWorldMapFileUri()
        {
            UriBuilder rpUri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            Uri rpUriReturn;
            String rpPath = Path.GetDirectoryName(Uri.UnescapeDataString(rpUri.Path));
            int rpRunPosition = rpPath.IndexOf("RUN");
            if (rpRunPosition == -1)
            {
                rpUriReturn = new Uri(rpPath + @"\ShapeFiles\world1.shp");
            }
            else
            {
                rpUriReturn = new Uri(rpPath.Substring(0, rpRunPosition) + @"GalmeVo.WPF\ShapeFiles\world1.shp");
            }
            return rpUriReturn;
        }

        public static SubShapeFileLayer GetWhiteSquare()
        {
            SubShapeFileLayer rpWhiteSquare = new SubShapeFileLayer();
            rpWhiteSquare.Name = "WhiteSquare";
            rpWhiteSquare.ShapeType = ShapeType.Polygon;
            ObservableCollection<Point> rpPoints = new ObservableCollection<Point>();
            // The four corners span -90 to 90 in the first coordinate and -180 to 180 in the
            // second.
            rpPoints.Add(new Point(90, -180));
            rpPoints.Add(new Point(-90, -180));
            rpPoints.Add(new Point(-90, 180));
            rpPoints.Add(new Point(90, 180));
            rpWhiteSquare.Points = rpPoints;
            ShapeSetting rpSquareColor = new ShapeSetting();
            rpSquareColor.ShapeFill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            rpWhiteSquare.ShapeSettings = rpSquareColor;
            return rpWhiteSquare;
        }
    }
}
