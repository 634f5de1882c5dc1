// Stand-in for Microsoft.Xaml.Behaviors' TriggerAction and TargetedTriggerAction<T>: the base of
// the program's combo box filter actions (FilterTemplates, FilterString). An action runs Invoke
// against its target, the object the action is attached to.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class TriggerAction : DependencyObject
    {
        /// <summary>The object the action is attached to.</summary>
        public DependencyObject AssociatedObject { get; protected set; }

        protected abstract void Invoke(object parameter);
    }

    public abstract class TargetedTriggerAction<T> : TriggerAction where T : class
    {
        /// <summary>The associated object, as a T.</summary>
        protected T Target => AssociatedObject as T;
    }
}
