/*
 * Turns a dot-separated property path into a chain of property accesses on a lambda parameter. The
 * comparison and list expressions use it to reach nested properties.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
namespace Bravaria.Linq.Criterion
{
    internal static class ExpressionHelper
    {
        /// <summary>
        /// ネストしたプロパティのExpressionを作成する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static MemberExpression CrateNestExpressionProperty<T>(string propertyName, ParameterExpression parameter)
        {
            var type = typeof(T);
            MemberExpression result = null;

            foreach (var propertyPath in propertyName.Split('.'))
            {
                if (result == null)
                {
                    // The first segment is found by reflection on T, and each later segment is
                    // resolved by name on the previous property's type. For
                    // "Customer.Address.City" this gives parameter.Customer.Address.City.
                    result = Expression.Property(parameter, type.GetProperty(propertyPath));
                }
                else
                {
                    result = Expression.Property(result, propertyPath);
                }
            }

            return result;
        }
    }
}
