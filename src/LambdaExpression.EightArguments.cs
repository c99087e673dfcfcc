using System;
using System.Runtime.Serialization;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// ラムダ式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class LambdaExpression<T, A0, A1, A2, A3, A4, A5, A6, A7> : LambdaExpression<T>
        where T : class
    {
        /// <summary>
        /// Creates new instance of <see cref="LambdaExpression{T}"/>
        /// </summary>
        /// <param name="predicate"></param>
        public LambdaExpression(System.Linq.Expressions.Expression<Func<T, A0, A1, A2, A3, A4, A5, A6, A7, bool>> predicate, A0 arg0, A1 arg1, A2 arg2, A3 arg3, A4 arg4, A5 arg5, A6 arg6, A7 arg7)
            : base(predicate, arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7)
        {
        }

        /// <summary>
        /// デシリアライズ用
        /// </summary>
        protected LambdaExpression(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
