/*
 * Extension methods on byte arrays, named Compress and Decompress, each of which returns null for
 * any input.
 */
namespace CalvoVia.Functions
{
    public static class MiniLZO
    {
        #region "Compress"
        public static byte[] Compress(this byte[] src)
        {
            return null;
        }
        #endregion

        #region"Decompress"
        public static byte[] Decompress(this byte[] src)
        {
            return null;
        }
        #endregion
    }
}
