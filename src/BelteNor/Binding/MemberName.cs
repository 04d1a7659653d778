using System;
using System.Linq.Expressions;

namespace BelteNor.Binding
{
	/// <summary>
	/// Turns a member access lambda into the member's name, e.g. () => Title gives "Title", so
	/// property names are checked by the compiler.
	/// </summary>
	public static class MemberName
	{
		public static string Init<T>(Expression<Func<T>> expression)
		{
			var body = expression.Body;

			// A value-type member read as object or Enum arrives wrapped in a conversion.
			var unary = body as UnaryExpression;
			if (unary != null)
			{
				body = unary.Operand;
			}

			var member = body as MemberExpression;
			if (member == null)
			{
				throw new ArgumentException("Expression must be a member access: " + expression);
			}

			return member.Member.Name;
		}
	}
}
