/*
 * Turns a lambda such as x => x.Prop into an object-returning lambda, the member's name, a
 * compiled getter or a compiled setter; the name and setter helpers cast the body to a member
 * access and throw if it is anything else.
 */
using System;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;

namespace Core.Framework.Extension.Extensions
{
	public static class ExpressionExtensions
	{
		public static Expression<Func<TInput, object>> ToObjectExpression<TInput, TOutput>(this Expression<Func<TInput, TOutput>> expression)
		{
			// Keeps the original parameters so the new body still binds to them; value-type
			// results are boxed.
			return Expression.Lambda<Func<TInput, object>>(Expression.Convert(expression.Body, typeof(object)), expression.Parameters);
		}

		public static string GetName<TContainer, TProperty>(this Expression<Func<TContainer, TProperty>> expression)
		{
			// Returns the outermost member only, so x => x.A.B gives "B".
			return ((MemberExpression)expression.Body).Member.Name;
		}

		public static Func<TContainer, TProperty> InitializeGetter<TContainer, TProperty>(this Expression<Func<TContainer, TProperty>> getterExpression)
		{
			return getterExpression.Compile();
		}

		public static Action<TContainer, TProperty> InitializeSetter<TContainer, TProperty>(this Expression<Func<TContainer, TProperty>> getter)
		{
			var propertyInfo = ((MemberExpression)getter.Body).Member as PropertyInfo;

			if (propertyInfo == null)
				throw new ArgumentException("The expression is not a property", nameof(getter));

			// Private setters are accepted; a get-only property fails here.
			var methodInfo = propertyInfo.GetSetMethod(nonPublic: true);
			if (methodInfo == null)
				throw new ArgumentException("setMethod is null");

			var containerArgument = Expression.Parameter(typeof(TContainer), "container");
			var propertyValue = Expression.Parameter(typeof(TProperty), "property");

			return Expression.Lambda<Action<TContainer, TProperty>>(
				Expression.Call(containerArgument, methodInfo, new Expression[] { propertyValue }),
				new ParameterExpression[] { containerArgument, propertyValue }).Compile();
		}
	}
}
