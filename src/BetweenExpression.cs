/*
 * Represents an inclusive range test on one property. The bounds are held as untyped objects, and
 * when turned into LINQ the test expands into a greater-or-equal test on the low bound joined with
 * a less-or-equal test on the high bound. The property name and both bounds are written and read
 * back under fixed keys for binary serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Bravaria.Linq.Criterion
{
    [Serializable]
    public class BetweenExpression<T> : AbstractExpression<T>
        where T : class
    {
        /// <summary>
        /// プロパティ名
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// 最小値
        /// </summary>
        public object LO { get; private set; }

        /// <summary>
        /// 最大値
        /// </summary>
        public object HI { get; private set; }

        public BetweenExpression(string propertyName, object lo, object hi)
        {
            // A blank or whitespace-only name is rejected, and so is a missing bound. Both bounds
            // are required, so an open-ended range has to use a single comparison expression
            // instead.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (lo == null)
            {
                throw new ArgumentNullException("lo");
            }

            if (hi == null)
            {
                throw new ArgumentNullException("hi");
            }

            this.PropertyName = propertyName;
            this.LO = lo;
            this.HI = hi;
        }

        protected BetweenExpression(SerializationInfo info, StreamingContext context)
        {
            this.PropertyName = info.GetString("PropertyName");
            this.LO = info.GetValue("LO", typeof(object));
            this.HI = info.GetValue("HI", typeof(object));
        }

        public override System.Linq.Expressions.Expression ToLinqExpression(Criteria<T> criteria, System.Linq.Expressions.ParameterExpression parameter)
        {
            // For PropertyName "Price", LO 10 and HI 20 this yields Price >= 10 And Price <= 20,
            // so both endpoints match. The bounds are handed on unchanged, and the comparison
            // expressions type them to the property.
            var lo = new GeExpression<T>(this.PropertyName, this.LO);
            var hi = new LeExpression<T>(this.PropertyName, this.HI);

            var exp = new AndExpression<T>(lo, hi).ToLinqExpression(criteria, parameter);

            return exp;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PropertyName", this.PropertyName);
            info.AddValue("LO", this.LO);
            info.AddValue("HI", this.HI);
        }
    }
}
