/*
 * Extension methods that raise PropertyChanging, PropertyChanged, or a plain name callback from a
 * property lambda instead of a string literal. Each does nothing when the delegate is null; the
 * event versions also take the sender from the lambda itself.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// 属性改变的扩展方法。
    /// </summary>
    public static class PropertyChangedExtensions
    {
        /// <summary>
        /// 属性更改时发牛的通知事件。
        /// </summary>
        /// <typeparam name="T">属性表达式的类型。</typeparam>
        /// <param name="handler">PropertyChangingEventHandle 类型。</param>
        /// <param name="expression">属性访问表达式。</param>
        public static void NotifyPropertyChanging<T>(this PropertyChangingEventHandler handler, Expression<Func<T>> expression)
        {
            if (handler != null)
            {
                // If PropertyExtensions yields no member expression, no event is raised.
                MemberExpression memberExpression = PropertyExtensions.GetPropertyExpression(expression);
                if (memberExpression != null)
                {
                    // The cast requires the accessed member to sit directly on a constant, as in
                    // () => this.Name, where this becomes the sender. A chain such as () =>
                    // this.a.Name makes the cast throw InvalidCastException.
                    object sender = ((ConstantExpression)memberExpression.Expression).Value;
                    handler(sender, new PropertyChangingEventArgs(memberExpression.Member.Name));
                }
            }
        }

        /// <summary>
        /// 属性更改时发牛的通知事件。
        /// </summary>
        /// <typeparam name="T">属性表达式的类型。</typeparam>
        /// <param name="handler">PropertyChangedEventHandle 类型。</param>
        /// <param name="expression">属性访问表达式。</param>
        public static void NotifyPropertyChanged<T>(this PropertyChangedEventHandler handler, Expression<Func<T>> expression)
        {
            if (handler != null)
            {
                MemberExpression memberExpression = PropertyExtensions.GetPropertyExpression(expression);
                if (memberExpression != null)
                {
                    object sender = ((ConstantExpression)memberExpression.Expression).Value;
                    // Same sender rule as NotifyPropertyChanging: the object the property is read
                    // from is reported as the sender, not the caller.
                    handler(sender, new PropertyChangedEventArgs(memberExpression.Member.Name));
                }
            }
        }

        /// <summary>
        /// 委托属性更改。
        /// </summary>
        /// <typeparam name="T">属性表达式的类型。</typeparam>
        /// <param name="notifier">Action 类型。</param>
        /// <param name="expression">属性访问表达式。</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "No validations.")]
        public static void NotifyPropertyAction<T>(this Action<string> notifier, Expression<Func<T>> expression)
        {
            if (notifier != null)
            {
                // Only the name reaches the callback; no sender is extracted, so the
                // constant-owner requirement of the event versions does not apply here.
                notifier(PropertyExtensions.GetPropertyName(expression));
            }
        }
    }
}
