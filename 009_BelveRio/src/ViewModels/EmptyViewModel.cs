/*
 * A ContentViewViewModel subclass declaring no members, so it behaves exactly like its base.
 */
using BelveRio.ViewsBase;

namespace BelveRio.ViewModels
{
    public class EmptyViewModel : ContentViewViewModel
    {
    }
}
