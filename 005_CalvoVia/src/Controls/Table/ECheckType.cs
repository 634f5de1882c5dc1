/*
 * Table check options 0 to 3; the explicit numbers match their positions.
 */
namespace CalvoVia.Controls.Table
{
    public enum ECheckType
    {        
        HideCol,
        ReadOnly,
        CheckColReadOnly = 2,
        CheckColVisibility = 3
      
    }
}
