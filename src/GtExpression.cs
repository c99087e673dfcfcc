/*
 * Tests whether a possibly nested property is strictly greater than a stored value. It reuses
 * SimpleExpression for validation and serialization and ExpressionHelper to reach the property.
 */
using System;
using System.Runtime.Serialization;
using System.Linq.Expressions;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// より大きい式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class GtExpression<T> : SimpleExpression<T>
        where T : class
    {
        /// <summary>
        /// Creates new instance of <see cref="GtExpression{T}"/>
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public GtExpression(string propertyName, object value)
            : base(propertyName, value)
        {
        }

        /// <summary>
        /// デシリアライズ用
        /// </summary>
        protected GtExpression(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            
        }

        public override System.Linq.Expressions.Expression ToLinqExpression(Criteria<T> criteria, System.Linq.Expressions.ParameterExpression parameter)
        {
            var lhs = ExpressionHelper.CrateNestExpressionProperty<T>(this.PropertyName, parameter);
            // For PropertyName "Age" and Value 30 this builds Age > 30, so a row whose Age is
            // exactly 30 does not match. A value that cannot take the property's type fails in
            // Expression.Constant.
            var rhs = Expression.Constant(this.Value, lhs.Type);

            var exp = Expression.GreaterThan(lhs, rhs);

            return exp;
        }
    }
}
