/*
 * Base for content view models: a shell background string plus overridable back-navigation
 * parameters, which are null by default.
 */
using System.Collections.Generic;

namespace BelveRio.ViewsBase;

public abstract class ContentViewViewModel : BelveRio.MVVM.ViewModelBase
{
    public string ShellBackground { get; set; }
    public virtual IEnumerable<object> NavigateBackParameters => null;
}
