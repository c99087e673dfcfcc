/*
 * Tests that a possibly nested property differs from every value in a non-empty list by joining
 * one not-equal comparison per value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Linq.Expressions;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// 含まない式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class NotInExpression<T, TValue> : ContainExpression<T, TValue>
        where T : class
    {
        public NotInExpression(string propertyName, IEnumerable<TValue> values)
            : base(propertyName, values)
        {
        }

        public NotInExpression(System.Linq.Expressions.Expression<Func<T, TValue>> selector, IEnumerable<TValue> values)
            : this(new PropertyPathVisitor().GetPropertyPath(selector), values)
        {
        }

        /// <summary>
        /// デシリアライズ用
        /// </summary>
        protected NotInExpression(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            
        }
        
        public override System.Linq.Expressions.Expression ToLinqExpression(Criteria<T> criteria, System.Linq.Expressions.ParameterExpression parameter)
        {
            var selector = ExpressionHelper.CrateNestExpressionProperty<T>(this.PropertyName, parameter);

            // Constants are typed as TValue, so TValue should be the property's type for NotEqual
            // to accept both sides.
            var notEqList =
               from value in this.Values
               let constant = Expression.Constant(value, typeof(TValue))
               select Expression.NotEqual(selector, constant);

            // For values {1, 2, 3} this gives (p != 1) And (p != 2) And (p != 3). The list is
            // never empty because ContainExpression refuses an empty one.
            var exp = notEqList.Aggregate(
               (accumulate, equal) => Expression.And(accumulate, equal));

            return exp;
        }
    }
}
