/*
 * Holds an object's uid, name, integer position and size, z-order and grid info, with no checks of
 * its own.
 */
using CalvoVia.Controls;

namespace GalmeVo.WPF.Views.DashboardDesigner.Other;

public class ObjectData
{
    public string Uid { get; set; }

    public int Top { get; set; }

    public int Left { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }

    public int ZIndex { get; set; }

    public string Name { get; set; }

    public StarObjGridInfo ObjGridInfo { get; set; }
}
