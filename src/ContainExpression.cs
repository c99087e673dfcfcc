/*
 * Base for tests of a property against a fixed list of values. It holds the dotted property path
 * and a copy of the values, validates both and serializes them, while subclasses such as
 * NotInExpression turn the list into a LINQ condition. The path can be given as a string or taken
 * from a selector lambda, which PropertyPathVisitor reduces to its path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// リストに含むまたは含まない式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public abstract class ContainExpression<T, TValue> : AbstractExpression<T>
        where T : class
    {
        /// <summary>
        /// プロパティ名
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// 値リスト
        /// </summary>
        public IEnumerable<TValue> Values { get; private set; }

        /// <summary>
        /// Creates new instance of <see cref="ContainExpression{T, TValue}"/>
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="values"></param>
         public ContainExpression(string propertyName, IEnumerable<TValue> values)
        {
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            // An empty list is refused because subclasses fold the values into a single expression
            // and would have nothing to fold.
            if (!values.Any())
            {
                throw new ArgumentException("at least one", "values");
            }

            this.PropertyName = propertyName;
            // The values are copied into an array, so later changes to the caller's sequence do
            // not affect the expression. A lazy sequence is run once by the Any check and again
            // here, then never again.
            this.Values = values.ToArray();
        }

        /// <summary>
        /// Creates new instance of <see cref="ContainExpression{T, TValue}"/>
        /// </summary>
        /// <param name="selector"></param>
        /// <param name="values"></param>
        public ContainExpression(System.Linq.Expressions.Expression<Func<T, TValue>> selector, IEnumerable<TValue> values)
            : this(new PropertyPathVisitor().GetPropertyPath(selector), values)
        {
        }

        /// <summary>
        /// デシリアライズ用
        /// </summary>
        protected ContainExpression(SerializationInfo info, StreamingContext context)
        {

            // Reads back the same two keys that GetObjectData writes. The values come back as the
            // stored array, typed as IEnumerable<TValue>.
            this.Values = (IEnumerable<TValue>)info.GetValue("Values", typeof(IEnumerable<TValue>));
            this.PropertyName = info.GetString("PropertyName");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Values", this.Values);
            info.AddValue("PropertyName", this.PropertyName);
        }
    }
}
