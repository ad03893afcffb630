// Stand-in for Blend's System.Windows.Interactivity and Microsoft.Expression.Interactions
// (Microsoft.Expression.Interactivity.Core) as used by Silverlight 5 pages: triggers attached to
// an element through Interaction.GetTriggers, their actions, and CallMethodAction.
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Interactivity;

namespace System.Windows.Interactivity
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }

    public abstract class TriggerAction : DependencyObject, IAttachedObject
    {
        private DependencyObject associatedObject;

        protected TriggerAction()
        {
            IsEnabled = true;
        }

        /// <summary>
        /// A plain property here, unlike Blend's, which is backed by a dependency property and so
        /// can take a binding.
        /// </summary>
        public bool IsEnabled { get; set; }

        protected DependencyObject AssociatedObject
        {
            get { return associatedObject; }
        }

        DependencyObject IAttachedObject.AssociatedObject
        {
            get { return associatedObject; }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            associatedObject = null;
        }

        protected abstract void Invoke(object parameter);

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        /// <summary>Runs the action unless it is disabled.</summary>
        internal void CallInvoke(object parameter)
        {
            if (IsEnabled)
            {
                Invoke(parameter);
            }
        }
    }

    public abstract class TriggerAction<T> : TriggerAction
        where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    /// <summary>The actions of a trigger, attached to the trigger's element while it is attached.</summary>
    public sealed class TriggerActionCollection : Collection<TriggerAction>
    {
        internal DependencyObject Owner;

        protected override void InsertItem(int index, TriggerAction item)
        {
            base.InsertItem(index, item);
            if (Owner != null)
            {
                item.Attach(Owner);
            }
        }

        protected override void RemoveItem(int index)
        {
            TriggerAction item = this[index];
            base.RemoveItem(index);
            if (Owner != null)
            {
                item.Detach();
            }
        }
    }

    public abstract class TriggerBase : DependencyObject, IAttachedObject
    {
        private DependencyObject associatedObject;

        protected TriggerBase()
        {
            Actions = new TriggerActionCollection();
        }

        public TriggerActionCollection Actions { get; private set; }

        protected DependencyObject AssociatedObject
        {
            get { return associatedObject; }
        }

        DependencyObject IAttachedObject.AssociatedObject
        {
            get { return associatedObject; }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            associatedObject = dependencyObject;
            Actions.Owner = dependencyObject;
            foreach (TriggerAction action in Actions)
            {
                action.Attach(dependencyObject);
            }

            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            foreach (TriggerAction action in Actions)
            {
                action.Detach();
            }

            Actions.Owner = null;
            associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions.ToList())
            {
                action.CallInvoke(parameter);
            }
        }
    }

    public abstract class TriggerBase<T> : TriggerBase
        where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    /// <summary>An element's triggers: adding one attaches it to the element, removing detaches it.</summary>
    public sealed class TriggerCollection : Collection<TriggerBase>
    {
        private readonly DependencyObject owner;

        internal TriggerCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, TriggerBase item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }

        protected override void RemoveItem(int index)
        {
            TriggerBase item = this[index];
            base.RemoveItem(index);
            item.Detach();
        }
    }

    public static class Interaction
    {
        private static readonly ConditionalWeakTable<DependencyObject, TriggerCollection> triggers = new ConditionalWeakTable<DependencyObject, TriggerCollection>();

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            return triggers.GetValue(obj, o => new TriggerCollection(o));
        }
    }
}

namespace Microsoft.Expression.Interactivity.Core
{
    using System;
    using System.Windows;

    /// <summary>
    /// Calls the public method named MethodName on TargetObject, or on the associated object when
    /// none is set: a method without parameters, or an event handler's (sender, args).
    /// </summary>
    public class CallMethodAction : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// Plain properties here, so unlike Blend's dependency properties, TargetObject and
        /// MethodName cannot take a binding.
        /// </summary>
        public object TargetObject { get; set; }

        public string MethodName { get; set; }

        protected override void Invoke(object parameter)
        {
            object target = TargetObject ?? AssociatedObject;
            if (target == null)
            {
                return;
            }

            // Takes the first public instance method of that name with no parameters or with two,
            // without checking the parameter types as Blend's action does.
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == MethodName).FirstOrDefault(m => m.GetParameters().Length == 0 || m.GetParameters().Length == 2);
            if (method != null)
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { AssociatedObject, parameter ?? EventArgs.Empty });
            }
        }
    }
}
