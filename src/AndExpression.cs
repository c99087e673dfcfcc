/*
 * Combines two criterion expressions so that a row matches only when both sides match.
 * LogicalExpression handles construction and serialization of the two operands, and this class
 * only builds the combined LINQ node.
 */
using System;
using System.Runtime.Serialization;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// And 式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class AndExpression<T> : LogicalExpression<T>
        where T : class
    {
        /// <summary>
        /// Creates new instance of <see cref="AndExpression{T}"/>
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        public AndExpression(IExpression<T> lhs, IExpression<T> rhs)
            : base(lhs, rhs)
        {
        }

        /// <summary>
        /// デシリアライズ用
        /// </summary>
        protected AndExpression(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override System.Linq.Expressions.Expression ToLinqExpression(Criteria<T> criteria, System.Linq.Expressions.ParameterExpression parameter)
        {
            // Both operands are built against the same parameter, so they refer to one row.
            // Expression.And on bool operands is a logical And that evaluates both sides, not the
            // short-circuit AndAlso.
            var exp = System.Linq.Expressions.Expression.And(
                LHS.ToLinqExpression(criteria, parameter),
                RHS.ToLinqExpression(criteria, parameter));
            return exp;
        }
    }
}
