// Stand-in for Microsoft.Xaml.Behaviors' TriggerAction and TargetedTriggerAction<T>: the base of
// the program's combo box filter actions (FilterTemplates, FilterString). An action runs Invoke
// against its target, which is TargetObject when set, else the object the action is attached to.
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
        public static readonly DependencyProperty TargetObjectProperty = DependencyProperty.Register(
            nameof(TargetObject), typeof(object), typeof(TargetedTriggerAction<T>), new PropertyMetadata(null));

        public object TargetObject
        {
            get => GetValue(TargetObjectProperty);
            set => SetValue(TargetObjectProperty, value);
        }

        /// <summary>TargetObject when it is set, else the associated object, as a T.</summary>
        protected T Target => (TargetObject ?? AssociatedObject) as T;
    }
}
