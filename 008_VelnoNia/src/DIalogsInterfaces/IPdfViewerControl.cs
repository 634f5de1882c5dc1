/*
 * Declares a viewer control that receives its PDF content as a MemoryStream.
 */
using System.IO;

namespace VelnoNia.DIalogsInterfaces
{
    public interface IPdfViewerControl
    {
        void SetStream(MemoryStream stream);
    }
}
