/*
 * Menu kinds 0 to 5 by position.
 */
namespace CalvoVia.Project
{
  public enum EMenuType
    {
        Default, Print, Home, Excel, Settings, Connections 
    }
}
