/*
 * Base for binary logical operators that hold a left and a right criterion and leave building the
 * LINQ node to subclasses such as AndExpression. Both sides are required on construction and are
 * serialized as nested objects, so a whole criteria tree is written and read back recursively.
 */
using System;
using System.Runtime.Serialization;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// 2つの式を結合する論理式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public abstract class LogicalExpression<T> : AbstractExpression<T>
        where T : class
    {
        /// <summary>
        /// 左辺
        /// </summary>
        public IExpression<T> LHS { get; private set; }

        /// <summary>
        /// 右辺
        /// </summary>
        public IExpression<T> RHS { get; private set; }

        /// <summary>
        /// Creates new instance of <see cref="LogicalExpression{T}"/>
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        protected LogicalExpression(IExpression<T> lhs, IExpression<T> rhs)
        {
            // Null operands are refused here so subclasses can build both sides without further
            // checks.
            if (lhs == null)
            {
                throw new ArgumentNullException("lhs");
            }

            if (rhs == null)
            {
                throw new ArgumentNullException("rhs");
            }

            this.LHS = lhs;
            this.RHS = rhs;
        }

        /// <summary>
        /// デシリアライズ用
        /// </summary>
        protected LogicalExpression(SerializationInfo info, StreamingContext context)
        {
            // Each side is rebuilt through its own deserialization constructor, so nested And and
            // Or trees of any depth round-trip.
            this.LHS = (IExpression<T>)info.GetValue("LHS", typeof(IExpression<T>));
            this.RHS = (IExpression<T>)info.GetValue("RHS", typeof(IExpression<T>));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("LHS", this.LHS);
            info.AddValue("RHS", this.RHS);
        }
    }
}
