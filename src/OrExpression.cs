/*
 * Joins two child criteria into one condition that holds when either of them holds.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Bravaria.Linq.Criterion
{
	[Serializable]
	public class OrExpression<T> : LogicalExpression<T>
		where T : class
	{
		public OrExpression(IExpression<T> lhs, IExpression<T> rhs)
			: base(lhs, rhs)
		{ }

		protected OrExpression(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }

		public override Expression ToLinqExpression(Criteria<T> criteria, ParameterExpression parameter)
		{
			var lhsExpression = LHS.ToLinqExpression(criteria, parameter);
			var rhsExpression = RHS.ToLinqExpression(criteria, parameter);
			// Both children are translated with the same parameter so they test the same entity;
			// Expression.Or on bool operands evaluates both sides.
			var result = Expression.Or(lhsExpression, rhsExpression);
			return result;
		}
	}
}
