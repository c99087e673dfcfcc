using System;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// Fluent builders. Each returns a new node and leaves lhs unchanged, so the result must be
    /// kept. Null operands throw ArgumentNullException.
    /// </summary>
    public static class ExpressionExtends
    {
        /// <summary>
        /// And
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static IExpression<T> And<T>(this IExpression<T> lhs, IExpression<T> rhs)
            where T : class
        {
            // lhs becomes the left side and is evaluated together with rhs; there is no
            // short-circuit.
            return new AndExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// And
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IExpression<T> And<T>(this IExpression<T> lhs, System.Linq.Expressions.Expression<Func<T, bool>> predicate)
            where T : class
        {
            // The predicate's parameter is rebound to the shared Criteria parameter when the query
            // is built.
            var rhs = new LambdaExpression<T>(predicate);

            return new AndExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// And
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IExpression<T> And<T, A0>(this IExpression<T> lhs, System.Linq.Expressions.Expression<Func<T, A0, bool>> predicate, A0 arg0)
            where T : class
        {
            // arg0 replaces the predicate's second parameter as a constant. It is serialized with
            // the predicate, so its type must pass the deserialization binder.
            var rhs = new LambdaExpression<T, A0>(predicate, arg0);

            return new AndExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// And
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IExpression<T> And<T, A0, A1>(this IExpression<T> lhs, System.Linq.Expressions.Expression<Func<T, A0, A1, bool>> predicate, A0 arg0, A1 arg1)
            where T : class
        {
            // Arguments map by position: arg0 to the second lambda parameter, arg1 to the third.
            var rhs = new LambdaExpression<T, A0, A1>(predicate, arg0, arg1);

            return new AndExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// And
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IExpression<T> And<T, A0, A1, A2>(this IExpression<T> lhs, System.Linq.Expressions.Expression<Func<T, A0, A1, A2, bool>> predicate, A0 arg0, A1 arg1, A2 arg2)
            where T : class
        {
            // Same positional mapping, with arg2 replacing the fourth lambda parameter.
            var rhs = new LambdaExpression<T, A0, A1, A2>(predicate, arg0, arg1, arg2);

            return new AndExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// And
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IExpression<T> And<T, A0, A1, A2, A3>(this IExpression<T> lhs, System.Linq.Expressions.Expression<Func<T, A0, A1, A2, A3, bool>> predicate, A0 arg0, A1 arg1, A2 arg2, A3 arg3)
            where T : class
        {
            // arg3 replaces the fifth lambda parameter. All args are stored in the node until the
            // query is built.
            var rhs = new LambdaExpression<T, A0, A1, A2, A3>(predicate, arg0, arg1, arg2, arg3);

            return new AndExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// Or
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="rhs"></param>
        /// <returns></returns>
        public static IExpression<T> Or<T>(this IExpression<T> lhs, IExpression<T> rhs)
            where T : class
        {
            // Builds an OrExpression. Wrap existing And chains first if a different grouping is
            // needed.
            return new OrExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// Or
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IExpression<T> Or<T>(this IExpression<T> lhs, System.Linq.Expressions.Expression<Func<T, bool>> predicate)
            where T : class
        {
            // The predicate body is used directly, and its first parameter is rebound to the
            // shared one.
            var rhs = new LambdaExpression<T>(predicate);

            return new OrExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// Or
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IExpression<T> Or<T, A0>(this IExpression<T> lhs, System.Linq.Expressions.Expression<Func<T, A0, bool>> predicate, A0 arg0)
            where T : class
        {
            // arg0 becomes a constant typed as the predicate's second parameter.
            var rhs = new LambdaExpression<T, A0>(predicate, arg0);

            return new OrExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// Or
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IExpression<T> Or<T, A0, A1>(this IExpression<T> lhs, System.Linq.Expressions.Expression<Func<T, A0, A1, bool>> predicate, A0 arg0, A1 arg1)
            where T : class
        {
            // Arguments map by position, as in the And overloads.
            var rhs = new LambdaExpression<T, A0, A1>(predicate, arg0, arg1);

            return new OrExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// Or
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IExpression<T> Or<T, A0, A1, A2>(this IExpression<T> lhs, System.Linq.Expressions.Expression<Func<T, A0, A1, A2, bool>> predicate, A0 arg0, A1 arg1, A2 arg2)
            where T : class
        {
            // Same positional mapping, with arg2 replacing the fourth lambda parameter.
            var rhs = new LambdaExpression<T, A0, A1, A2>(predicate, arg0, arg1, arg2);

            return new OrExpression<T>(lhs, rhs);
        }

        /// <summary>
        /// Or
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lhs"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static IExpression<T> Or<T, A0, A1, A2, A3>(this IExpression<T> lhs, System.Linq.Expressions.Expression<Func<T, A0, A1, A2, A3, bool>> predicate, A0 arg0, A1 arg1, A2 arg2, A3 arg3)
            where T : class
        {
            // arg3 replaces the fifth lambda parameter. The args are serialized along with the
            // node.
            var rhs = new LambdaExpression<T, A0, A1, A2, A3>(predicate, arg0, arg1, arg2, arg3);

            return new OrExpression<T>(lhs, rhs);
        }
    }
}
