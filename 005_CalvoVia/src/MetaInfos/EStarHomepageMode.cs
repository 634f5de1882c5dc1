/*
 * Homepage modes 0 to 4; Icon (3) differs from Icons (1), and Image (4) differs from Images (2).
 */
namespace CalvoVia.MetaInfos
{
    public enum EStarHomepageMode
    {
    Default, Icons, Images, Icon = 3, Image = 4
    }
}
