using System;
using System.Linq.Expressions;
using System.Reflection;
using CALNOREN.Resources;

namespace CALNOREN.ComponentModel
{
    /// <summary>
    /// Reads property information out of property access expressions such as <c>() => this.Name</c>.
    /// </summary>
    public static class PropertyExtensions
    {
        /// <summary>
        /// Gets the member access of a property access expression.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="expression">The property access expression, for example <c>() => this.Name</c>.</param>
        /// <returns>The member access expression, or null if the body of the expression does not select a member.</returns>
        public static MemberExpression GetPropertyExpression<T>(this Expression<Func<T>> expression)
        {
            return expression.Body as MemberExpression;
        }

        /// <summary>
        /// Gets the name of the property that a property access expression selects.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="expression">The property access expression, for example <c>() => this.Name</c>.</param>
        /// <returns>The name of the selected property.</returns>
        /// <exception cref="ArgumentException">The expression does not select a property.</exception>
        public static string GetPropertyName<T>(this Expression<Func<T>> expression)
        {
            MemberExpression memberExpression = GetPropertyExpression(expression);

            // Fields, method calls and arithmetic are rejected; only a property read names a
            // property.
            if (memberExpression == null || !(memberExpression.Member is PropertyInfo))
            {
                throw new ArgumentException(ResourceProvider.GetString(StringKeys.ExpressionMustSelectAProperty));
            }

            return memberExpression.Member.Name;
        }
    }
}
