using System.Runtime.Serialization;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// <see cref="IExpression{T}"/>の基本クラス
    /// </summary>
    /// <typeparam name="T">式対象のエンティティのクラス</typeparam>
    public abstract class AbstractExpression<T> : IExpression<T>, ISerializable
        where T : class
    {
        /// <summary>
        /// Builds the boolean body for this node against the given parameter. The caller wraps it
        /// in a lambda over that same parameter, so every node in one tree must use the instance it
        /// was handed.
        /// </summary>
        public abstract System.Linq.Expressions.Expression ToLinqExpression(Criteria<T> criteria, System.Linq.Expressions.ParameterExpression parameter);

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public abstract void GetObjectData(SerializationInfo info, StreamingContext context);

        /// <summary>
        /// 2つの式の<see cref="AndExpression{T}"/> を取得する
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static AbstractExpression<T> operator &(AbstractExpression<T> lhs, AbstractExpression<T> rhs)
        {
            // Creates a new node each time and leaves both operands unchanged. Null operands are
            // rejected by the LogicalExpression constructor.
            return new AndExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// 2つの式の<see cref="OrExpression{T}"/> を取得する
        /// </summary>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static AbstractExpression<T> operator |(AbstractExpression<T> lhs, AbstractExpression<T> rhs)
        {
            // Same as the & operator, but combines the two operands with OrExpression.
            return new OrExpression<T>(lhs, rhs);
        }
    }
}
