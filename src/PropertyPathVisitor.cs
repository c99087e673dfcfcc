/*
 * Walks a lambda's body and joins the member names it passes into a dotted path; names are pushed
 * from the outer access inward, so enumerating the stack yields them root first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace Bravaria.Linq.Criterion
{
	internal class PropertyPathVisitor : ExpressionVisitor
	{
		private Stack<string> _stack;
		public string GetPropertyPath(Expression expression)
		{
			// The stack is reset on each call, so one instance can be reused, but it cannot be
			// shared across threads.
			_stack = new Stack<string>();
			Visit(expression);
			return _stack.Aggregate(
				new StringBuilder(),
				(sb, name) =>
					(sb.Length > 0 ? sb.Append(".") : sb).Append(name))
				.ToString();
		}

		protected override Expression VisitMember(MemberExpression expression)
		{
			if (_stack != null) _stack.Push(expression.Member.Name);
			return base.VisitMember(expression);
		}

		protected override Expression VisitMethodCall(MethodCallExpression expression)
		{
			if (IsLinqOperator(expression.Method))
			{
				// For a LINQ call such as x.Items.Select(i => i.Name), the lambda arguments are
				// visited before the source, which gives "Items.Name".
				for (int i = 1; i < expression.Arguments.Count; i++)
				{
					Visit(expression.Arguments[i]);
				}
				Visit(expression.Arguments[0]);
				return expression;
			}
			return base.VisitMethodCall(expression);
		}

		private static bool IsLinqOperator(MethodInfo method)
		{
			if (method.DeclaringType != typeof(Queryable) && method.DeclaringType != typeof(Enumerable)) return false;
			return Attribute.GetCustomAttribute(method, typeof(System.Runtime.CompilerServices.ExtensionAttribute)) != null;
		}
	}
	 
}
