/*
 * Builds a "property is less than or equal to a value" condition for the entity type.
 */
using System;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Bravaria.Linq.Criterion
{
	[Serializable]
	public class LeExpression<T> : SimpleExpression<T> where T : class
	{
		public LeExpression(string propertyName, object value)
			: base(propertyName, value)
		{
		}

		protected LeExpression(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public override Expression ToLinqExpression(Criteria<T> criteria, ParameterExpression parameter)
		{
			var property = ExpressionHelper.CrateNestExpressionProperty<T>(PropertyName,parameter);
			// The constant is typed as the property's type, so Value must already be of that type
			// or Expression.Constant throws ArgumentException; a long Value against an int
			// property fails.
			var propertyValueExpression = Expression.Constant(Value, property.Type);
			var result = Expression.LessThanOrEqual(property, propertyValueExpression);

			return result;
		}
	}
}
