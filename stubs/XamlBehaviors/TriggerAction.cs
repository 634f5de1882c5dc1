// Stand-in for Microsoft.Xaml.Behaviors' TriggerAction and TargetedTriggerAction<T>: the base of
// the program's combo box filter actions (FilterTemplates, FilterString). An action is attached
// to an object and runs Invoke against its target, which is TargetObject when set, else the
// object it is attached to.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class TriggerAction : DependencyObject
    {
        /// <summary>The object the action is attached to.</summary>
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
        }

        public void Detach()
        {
            AssociatedObject = null;
        }

        /// <summary>Runs the action; does nothing while the action is attached to nothing.</summary>
        public void CallInvoke(object parameter)
        {
            if (AssociatedObject != null)
            {
                Invoke(parameter);
            }
        }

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
        protected T Target
        {
            get
            {
                var target = TargetObject ?? AssociatedObject;
                if (target != null && !(target is T))
                {
                    throw new InvalidOperationException($"The target of {GetType().Name} is not a {typeof(T).Name}.");
                }
                return target as T;
            }
        }
    }
}
