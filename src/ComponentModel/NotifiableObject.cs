/*
 * Base class that raises property-changing and property-changed events, with one flag that
 * suppresses both while it is false. Derived classes call the OnPropertyChanging and
 * OnPropertyChanged overloads with a name, several names, or a property lambda. All of these
 * funnel into the single-name overloads, which check the flag and raise the event. The flag is
 * cleared while the object is being deserialized and set again afterwards, so setting properties
 * during deserialization raises no events.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// 提供支持通知的基类。
    /// </summary>
    public abstract class NotifiableObject : INotifiableObject, INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true so that a newly constructed object notifies immediately.
        /// </summary>
        private bool _isNotifying = true;

        protected NotifiableObject()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never), OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            this._isNotifying = false;
        }

        [EditorBrowsable(EditorBrowsableState.Never), OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Always sets the flag to true, whatever value it held before deserialization began.
            this._isNotifying = true;
        }

        #region Notification interfaces and method declared.

        [EditorBrowsable(EditorBrowsableState.Never)]
        bool INotifiableObject.IsNotifying
        {
            get
            {
                return this.IsNotifying;
            }
            set
            {
                this.IsNotifying = value;
            }
        }

        [ReadOnly(true)]
        protected bool IsNotifying
        {
            get
            {
                return _isNotifying;
            }
            set
            {
                _isNotifying = value;
            }
        }

        #endregion

        #region INotifyPropertyChanging members

        /// <summary>
        /// The interface events forward to the protected events, so subscribers added through the
        /// interface and through derived code share one invocation list.
        /// </summary>
        event PropertyChangingEventHandler INotifyPropertyChanging.PropertyChanging
        {
            add
            {
                PropertyChanging += value;
            }

            remove
            {
                PropertyChanging -= value;
            }
        }

        /// <summary>
        /// 当属性值正在更改时发生。
        /// </summary>
        protected event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// 表达式属性更改。
        /// </summary>
        /// <param name="expression">属性访问表达式。</param>
        protected void OnPropertyChanging<T>(Expression<Func<T>> expression)
        {
            Guard.ArgumentNotNull(expression, "expression");

            string name = PropertyExtensions.GetPropertyName(expression);
            OnPropertyChanging(name);
        }

        /// <summary>
        /// 属性值更改。
        /// </summary>
        /// <param name="propertyNames">属性名称的集合。</param>
        protected void OnPropertyChanging(params string[] propertyNames)
        {
            Guard.ArgumentNotNull(propertyNames, "propertyNames");

            // Each name goes through the single-string overload, so every name is validated. A
            // null or blank entry throws partway through, after earlier names may already have
            // been raised.
            foreach (string name in propertyNames)
            {
                OnPropertyChanging(name);
            }
        }

        /// <summary>
        /// 属性值更改。
        /// </summary>
        /// <param name="propertyName">属性名称。</param>
        protected void OnPropertyChanging(string propertyName)
        {
            // Validation runs before the flag check, so an invalid name throws even while
            // notifications are suppressed; this overload also rejects whitespace-only names.
            Guard.ArgumentNotNullOrEmptyOrWhitespace(propertyName, "propertyName");

            if (IsNotifying == false)
            {
                return;
            }

            // The handler is copied to a local before the null check so that an unsubscribe on
            // another thread between the check and the call can't leave a null delegate to invoke.
            PropertyChangingEventHandler handler = PropertyChanging;
            if (handler != null)
            {
                handler(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        #endregion

        #region INotifyPropertyChanged members

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                PropertyChanged += value;
            }

            remove
            {
                PropertyChanged -= value;
            }
        }

        /// <summary>
        /// Declared protected internal, so code in the same assembly can also subscribe directly,
        /// not only through the interface.
        /// </summary>
        protected internal event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 表达式属性更改。
        /// </summary>
        /// <param name="expression">属性访问表达式。</param>
        protected void OnPropertyChanged<T>(Expression<Func<T>> expression)
        {
            Guard.ArgumentNotNull(expression, "expression");

            string name = PropertyExtensions.GetPropertyName(expression);
            OnPropertyChanged(name);
        }

        /// <summary>
        /// 属性值更改。
        /// </summary>
        /// <param name="propertyNames">属性名称的集合。</param>
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            Guard.ArgumentNotNull(propertyNames, "propertyNames");

            foreach (string name in propertyNames)
            {
                OnPropertyChanged(name);
            }
        }

        /// <summary>
        /// 属性值更改。
        /// </summary>
        /// <param name="propertyName">属性名称。</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Unlike OnPropertyChanging, this check accepts a whitespace-only name.
            Guard.ArgumentNotNullOrEmpty(propertyName, "propertyName");

            if (IsNotifying == false)
            {
                return;
            }

            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
