/*
 * Tests whether a possibly nested property is greater than or equal to a stored value, and also
 * serves as the lower-bound half of BetweenExpression. Storage and serialization of the name and
 * value come from SimpleExpression.
 */
using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// 以上式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class GeExpression<T> : SimpleExpression<T>
        where T : class
    {
        /// <summary>
        /// Creates new instance of <see cref="GeExpression{T}"/>
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public GeExpression(string propertyName, object value)
            : base(propertyName, value)
        {
        }

        /// <summary>
        /// デシリアライズ用
        /// </summary>
        protected GeExpression(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            
        }

        public override System.Linq.Expressions.Expression ToLinqExpression(Criteria<T> criteria, System.Linq.Expressions.ParameterExpression parameter)
        {
            var lhs = ExpressionHelper.CrateNestExpressionProperty<T>(this.PropertyName, parameter);
            // Typing the constant to the property lets, for example, an int property compare with
            // an int value. The property type must define >= (numbers, DateTime and similar),
            // otherwise GreaterThanOrEqual throws InvalidOperationException.
            var rhs = Expression.Constant(this.Value, lhs.Type);

            var exp = Expression.GreaterThanOrEqual(lhs, rhs);

            return exp;
        }
    }
}
