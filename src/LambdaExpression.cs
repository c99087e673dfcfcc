/*
 * Wraps a caller-written predicate lambda as a criterion. The lambda's first parameter stands for
 * the entity, and any further parameters are filled from stored argument values. When the filter
 * is built, ParameterModifier swaps the first parameter for the shared one and replaces the others
 * with constants, and only the resulting body is returned. For serialization, ExpressionSerializer
 * writes the lambda as XML text and the arguments are stored as an object array.
 */
using System;
using System.Runtime.Serialization;
using Bravaria.Linq.Criterion.Serialization;
using System.Xml.Linq;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// ラムダ式
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class LambdaExpression<T> : AbstractExpression<T>
        where T : class
    {
        /// <summary>
        /// ラムダ
        /// </summary>
        public System.Linq.Expressions.LambdaExpression Predicate { get; private set; }

        /// <summary>
        /// Lambdaの引数
        /// </summary>
        public object[] Args { get; private set; }

        /// <summary>
        /// Creates new instance of <see cref="LambdaExpression{T}"/>
        /// </summary>
        /// <param name="predicate"></param>
        public LambdaExpression(System.Linq.Expressions.Expression<Func<T, bool>> predicate)
            : this(predicate, new object[0])
        {
        }

        /// <summary>
        /// Creates new instance of <see cref="LambdaExpression{T}"/>
        /// </summary>
        /// <param name="predicate"></param>
        protected LambdaExpression(System.Linq.Expressions.LambdaExpression predicate, params object[] args)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }

            this.Predicate = predicate;
            // Args follow the lambda's parameter order after the entity, so Args[0] fills the
            // second lambda parameter.
            this.Args = args;
        }

        /// <summary>
        /// デシリアライズ用
        /// </summary>
        protected LambdaExpression(SerializationInfo info, StreamingContext context)
        {
            this.Args = (object[])info.GetValue("Args", typeof(object[]));
            // The predicate travels as the XML text written by GetObjectData and is parsed back
            // into an expression tree here.
            var payload = XElement.Parse(info.GetString("Predicate"));
            var serializer = new ExpressionSerializer();
            this.Predicate = (System.Linq.Expressions.LambdaExpression)serializer.Deserialize(payload);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Args", this.Args);
            var serializer = new ExpressionSerializer();
            var result = serializer.Serialize(this.Predicate);
            info.AddValue("Predicate", result.ToString());
        }

        public override System.Linq.Expressions.Expression ToLinqExpression(Criteria<T> criteria, System.Linq.Expressions.ParameterExpression parameter)
        {
            // The rebuilt lambda uses the shared parameter, so its body can be merged directly
            // into And, Or and the Criteria filter lambda.
            return ((System.Linq.Expressions.LambdaExpression)ModifyExpressionParameter(this.Predicate, parameter, this.Args)).Body;
        }

        private static System.Linq.Expressions.Expression ModifyExpressionParameter(System.Linq.Expressions.LambdaExpression expression, System.Linq.Expressions.ParameterExpression parameter, object[] args)
        {
            var modifier = new ParameterModifier(expression, parameter, args);

            return modifier.Modify();
        }

        /// <summary>
        /// Rewrites one predicate's body for the shared parameter and fixed argument values; each
        /// instance serves a single lambda.
        /// </summary>
        private class ParameterModifier : System.Linq.Expressions.ExpressionVisitor
        {
            private System.Linq.Expressions.ParameterExpression _parameter;
            private System.Linq.Expressions.LambdaExpression _expression;
            private object[] _args;

            public ParameterModifier(System.Linq.Expressions.LambdaExpression expression, System.Linq.Expressions.ParameterExpression parameter, object[] args)
            {
                _expression = expression;
                _parameter = parameter;
                _args = args;
            }

            public System.Linq.Expressions.Expression Modify()
            {
                // The new lambda declares only the shared parameter, since every other parameter
                // in the body has become a constant.
                return System.Linq.Expressions.Expression.Lambda(this.Visit(_expression.Body), _parameter);
            }

            protected override System.Linq.Expressions.Expression VisitParameter(System.Linq.Expressions.ParameterExpression p)
            {
                System.Linq.Expressions.Expression result = p;
  
                // Parameters are matched by name, so any parameter in the body with the same name
                // as the first one is replaced as well.
                if (this._expression.Parameters[0].Name == p.Name)
                {
                    result = base.VisitParameter(this._parameter);
                }

                // 2番目以降はArgsを使用して定数化する
                for (int i = 1; i < _expression.Parameters.Count; i++)
                {
                    var parameter = _expression.Parameters[i];
                    if (parameter.Name == p.Name)
                    {
                        // Lambda parameter i maps to Args[i - 1]. For (x, a, b) with Args {5,
                        // "z"}, a becomes the constant 5 and b the constant "z", each typed to its
                        // parameter.
                        var args = _args[i - 1];
                        
                        result = System.Linq.Expressions.Expression.Constant(args, parameter.Type);
                    }
                }

                return result;
            }
        }
    }
}
