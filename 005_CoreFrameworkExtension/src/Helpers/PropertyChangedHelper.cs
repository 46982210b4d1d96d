namespace Core.Framework.Extension.Helpers
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    /// The property changed event args helpers
    /// </summary>
    public static class PropertyChangedHelper
    {
        #region Public Methods and Operators

        /// <summary>
        /// The get property name.
        /// </summary>
        /// <param name="propertyExpression">
        /// The property expression.
        /// </param>
        /// <typeparam name="T">
        /// Generic parameter.
        /// </typeparam>
        /// <returns>
        /// The name
        /// </returns>
        public static string GetPropertyName<T>(Expression<Func<T, object>> propertyExpression)
        {
            // Body is a UnaryExpression when the selector returns a value type, because the
            // compiler boxes it with Convert to reach object. That node is unwrapped to get the
            // member access.
            LambdaExpression lambdaExpression = propertyExpression;
            var memberExpression = lambdaExpression.Body is UnaryExpression
                                       ? (MemberExpression)((UnaryExpression)lambdaExpression.Body).Operand
                                       : (MemberExpression)lambdaExpression.Body;

            // The cast throws if the selected member is a field rather than a property, and a
            // method call or a nested expression also fails the earlier casts.
            return ((PropertyInfo)memberExpression.Member).Name;
        }

        /// <summary>
        /// With a typed TValue no boxing Convert usually appears, but the unwrap still handles
        /// explicit casts in the lambda.
        /// </summary>
        public static string GetPropertyName<T, TValue>(Expression<Func<T, TValue>> propertyExpression)
        {
            LambdaExpression lambdaExpression = propertyExpression;
            var memberExpression = lambdaExpression.Body is UnaryExpression
                                       ? (MemberExpression)((UnaryExpression)lambdaExpression.Body).Operand
                                       : (MemberExpression)lambdaExpression.Body;

            return ((PropertyInfo)memberExpression.Member).Name;
        }

        /// <summary>
        /// The create args with type.
        /// </summary>
        /// <param name="propertyExpression">
        /// The property expression.
        /// </param>
        /// <typeparam name="T">
        /// Generic parameter.
        /// </typeparam>
        /// <returns>
        /// The property changed event args
        /// </returns>
        public static PropertyChangedEventArgs CreateArgs<T>(Expression<Func<T, object>> propertyExpression)
        {
            return new PropertyChangedEventArgs(GetPropertyName(propertyExpression));
        }

        public static PropertyChangedEventArgs CreateArgs<T, TValue>(Expression<Func<T, TValue>> propertyExpression)
        {
            return new PropertyChangedEventArgs(GetPropertyName(propertyExpression));
        }

        /// <summary>
        /// Gets the name of the member accessed by the expression.
        /// </summary>
        /// <param name="expression">
        /// The member expression.
        /// </param>
        /// <typeparam name="T">
        /// Generic parameter.
        /// </typeparam>
        /// <returns>
        /// The member name
        /// </returns>
        public static string GetMethodInfo<T>(Expression<Func<T, Action>> expression)
        {
            // Only a member access in the body is accepted, such as x => x.SomeAction for an
            // Action-typed member; any other body shape throws.
            if (expression.Body is MemberExpression member)
            {
                return member.Member.Name;
            }

            throw new ArgumentException("Expression is not a member access", nameof(expression));
        }

        #endregion
    }
}
