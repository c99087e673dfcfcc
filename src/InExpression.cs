/*
 * Turns a property name or a selector lambda plus a list of values into a LINQ condition that is
 * true when the property equals any of the values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Bravaria.Linq.Criterion
{
	[Serializable]
	public class InExpression<T,TValue> : ContainExpression<T, TValue> where T : class
	{
		public InExpression(string propertyName, IEnumerable<TValue> values) : base(propertyName, values)
		{
		}

		public InExpression(Expression<Func<T, TValue>> selector, IEnumerable<TValue> values)
			: this(new PropertyPathVisitor().GetPropertyPath(selector), values)
		{
		}

		protected InExpression(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public override Expression ToLinqExpression(Criteria<T> criteria, ParameterExpression parameter)
		{
			Expression selector = ExpressionHelper.CrateNestExpressionProperty<T>(PropertyName, parameter);
			var compareExpressions = Values.Select(value =>
			{
				return Expression.Equal(selector, Expression.Constant(value, typeof(TValue)));
			});

			// Values {1, 2, 3} yield ((p == 1) | (p == 2)) | (p == 3), all sharing one selector
			// node; an empty Values makes Aggregate throw InvalidOperationException.
			var expression = compareExpressions.Aggregate((accumulate, equal) => Expression.Or(accumulate, equal));
			return expression;
		}
	}
}
