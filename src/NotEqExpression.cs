/*
 * Builds a "property differs from a value" condition for the entity type.
 */
using System;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Bravaria.Linq.Criterion
{
	[Serializable]
	public class NotEqExpression<T> : SimpleExpression<T> where T : class
	{
		public NotEqExpression(string propertyName, object value)
			: base(propertyName, value)
		{
		}

		protected NotEqExpression(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public override Expression ToLinqExpression(Criteria<T> criteria, ParameterExpression parameter)
		{
			var property = ExpressionHelper.CrateNestExpressionProperty<T>(PropertyName,parameter);
			// Typing the constant as property.Type lets a null Value work for reference or
			// nullable properties, while a null against a non-nullable value type makes
			// Expression.Constant throw.
			var propertyValueExpression = Expression.Constant(Value, property.Type);
			var result = Expression.NotEqual(property, propertyValueExpression);

			return result;

		}
	}
}
