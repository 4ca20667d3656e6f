// Stand-in for MvvmCross's property name helper: the name of the property an expression such as
// () => ViewModel.Title reads (for comparing with PropertyChangedEventArgs.PropertyName).
using System;
using System.Linq.Expressions;

namespace MvvmCross.Platform.Core
{
	public static class MvxPropertyNameExtensionMethods
	{
		public static string GetPropertyNameFromExpression<T>(this object target, Expression<Func<T>> expression)
		{
			var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
			var member = body as MemberExpression
				?? throw new ArgumentException("Expected a property access, got " + expression.Body, nameof(expression));
			return member.Member.Name;
		}
	}
}
