using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// Query拡張メソッド
    /// </summary>
    public static class CriteriaExtends
    {
        /// <summary>
        /// 並び順を追加する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="criteria"></param>
        /// <param name="propertyName">プロパティ名</param>
        /// <param name="ascending">昇順</param>
        public static void AddOrder<T>(this Criteria<T> criteria, string propertyName, bool ascending)
            where T : class
        {
            // Appends to the end of Orders, so the first call gives the primary key. Adding the
            // same property twice adds two keys.
            criteria.Orders.Add(new OrderBy<T>(propertyName, ascending));
        }

        /// <summary>
        /// 並び順を追加する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="criteria"></param>
        /// <param name="propertyName">プロパティ名</param>
        /// <param name="sortDirection">並び順</param>
        public static void AddOrder<T>(this Criteria<T> criteria, string propertyName, ListSortDirection sortDirection)
            where T : class
        {
            // Same as the bool overload, but the direction is given as a ListSortDirection.
            criteria.Orders.Add(new OrderBy<T>(propertyName, sortDirection));
        }

        /// <summary>
        /// 並び順を追加する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="criteria"></param>
        /// <param name="selector">プロパティを返すExpression</param>
        /// <param name="ascending">昇順</param>
        public static void AddOrder<T>(this Criteria<T> criteria, Expression<Func<T, object>> selector, bool ascending)
            where T : class
        {
            // The selector returns object, so value-type properties arrive boxed. The path is
            // resolved by OrderBy<T>.
            criteria.Orders.Add(new OrderBy<T>(selector, ascending));
        }

        /// <summary>
        /// 並び順を追加する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="criteria"></param>
        /// <param name="selector">プロパティを返すExpression</param>
        /// <param name="sortDirection">並び順</param>
        public static void AddOrder<T>(this Criteria<T> criteria, Expression<Func<T, object>> selector, ListSortDirection sortDirection)
            where T : class
        {
            // Appends after any existing keys. A null criteria throws NullReferenceException when
            // Orders is read.
            criteria.Orders.Add(new OrderBy<T>(selector, sortDirection));
        }
    }
}
