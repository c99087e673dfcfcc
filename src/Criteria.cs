/*
 * Holds a full query description for entity type T: a required filter tree, an ordered list of
 * sort keys, optional paging and a parameter dictionary. It applies these to any IQueryable by
 * building expression trees against one shared static parameter. AsQueryable applies the filter
 * first, then the sorts, then Skip and Take, so paging counts rows of the filtered, sorted result.
 * The whole object, including its expression tree, is serializable so CriteriaHelper can turn it
 * into bytes and rebuild it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// 検索条件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class Criteria<T> : ICriteria<T>, ISerializable
        where T : class
    {
        /// <summary>
        /// Parameter初期化用
        /// </summary>
        public static readonly System.Linq.Expressions.ParameterExpression Parameter = System.Linq.Expressions.Expression.Parameter(typeof(T), "T");

        /// <summary>
        /// Number of leading rows to skip; zero means no Skip call is added.
        /// </summary>
        public int FirstResult { get; set; }

        /// <summary>
        /// Null means no row limit; any value, including zero, adds a Take.
        /// </summary>
        public int? MaxResults { get; set; }

        public IExpression<T> Filter { get; private set; }

        public IList<IOrderBy<T>> Orders { get; private set; }

        /// <summary>
        /// Nothing in this class reads the dictionary; it only travels with the criteria and is
        /// serialized with it.
        /// </summary>
        public IDictionary<string, object> Parameters { get; private set; }

        /// <summary>
        /// Creates new instance of <see cref="Criteria{T}"/>
        /// </summary>
        /// <param name="filter"></param>
        public Criteria(IExpression<T> filter)
            : this(filter, new IOrderBy<T>[0])
        {
        }

        /// <summary>
        /// Creates new instance of <see cref="Criteria{T}"/>
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="orders"></param>
        public Criteria(IExpression<T> filter, IEnumerable<IOrderBy<T>> orders)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            if (orders == null)
            {
                throw new ArgumentNullException("orders");
            }

            this.Filter = filter;
            // The orders are copied into a new list, so the AddOrder extensions can append without
            // touching the caller's sequence.
            this.Orders = new List<IOrderBy<T>>(orders);
            this.Parameters = new Dictionary<string, object>();
            this.FirstResult = 0;
        }

        /// <summary>
        /// デシリアライズ用
        /// </summary>
        protected Criteria(SerializationInfo info, StreamingContext context)
        {
            this.FirstResult = info.GetInt32("FirstResult");
            this.MaxResults = (int?)info.GetValue("MaxResults", typeof(int?));
            this.Filter = (IExpression<T>)info.GetValue("Filter", typeof(IExpression<T>));
            this.Orders = (IList<IOrderBy<T>>)info.GetValue("Orders", typeof(IList<IOrderBy<T>>));
            this.Parameters = (IDictionary<string, object>)info.GetValue("Parameters", typeof(IDictionary<string, object>));
        }


        /// <summary>
        /// <see cref="IQueryable{T}"/> に変換する
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public IQueryable<T> AsQueryable(IEnumerable<T> source)
        {
            return this.AsQueryable(source.AsQueryable());
        }
        
        /// <summary>
        /// <see cref="IQueryable{T}"/> に変換する
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public IQueryable<T> AsQueryable(IQueryable<T> source)
        {
            var result = source;

            // フィルタを通す
            result = this.ApplyFilter(result);

            // ソート順を適用
            result = this.ApplyOrder(result);

            // FirstResult指定があれば読み飛ばす
            if (this.FirstResult != 0)
            {
                // FirstResult 20 with MaxResults 10 gives rows 21 to 30 of the filtered, sorted
                // sequence, because Skip is applied before Take.
                result = result.Skip(this.FirstResult); ;
            }

            // MaxResults指定があれば設定する
            if (this.MaxResults != null)
            {
                // Take
                result = result.Take(this.MaxResults.Value);
            }

            return result;
        }

        /// <summary>
        /// フィルタを適用
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private IQueryable<T> ApplyFilter(IQueryable<T> source)
        {
            var result = source;

            // フィルタを適用
            if (this.Filter != null)
            {
                // Every node in the tree is built on the same static Parameter, so all of them
                // refer to the single parameter the lambda below declares. A body built on any
                // other parameter would fail when the lambda is compiled or translated.
                var where_criterion = this.Filter.ToLinqExpression(this, Criteria<T>.Parameter);

                // The filter body is wrapped in a Func<T, bool> lambda, so the root of the filter
                // tree must produce a bool.
                result = source.Where(
System.Linq.Expressions.Expression.Lambda<Func<T, bool>>(
                        where_criterion, new System.Linq.Expressions.ParameterExpression[]{ Criteria<T>.Parameter })
                );
            }

            return result;
        }

        /// <summary>
        /// ソート順を適用
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private IQueryable<T> ApplyOrder(IQueryable<T> source)
        {
            // Sort calls are chained onto the source's existing expression through
            // Expression.Call, because each key's type is only known at run time from
            // selector.Type.
            System.Linq.Expressions.Expression orderExpression = source.Expression;

            string orderByMethodName = "OrderBy";
            string orderByDescendingMethodName = "OrderByDescending";

            // Each entry is cast to OrderBy<T>, so any other IOrderBy<T> implementation in the
            // list raises InvalidCastException here.
            foreach (OrderBy<T> order in this.Orders)
            {
                var selector = order.ToLinqExpression(this, Criteria<T>.Parameter);

                // The generic arguments are the element type and the key type, for example Person
                // and int for an int property.
                orderExpression = System.Linq.Expressions.Expression.Call(
                    typeof(Queryable),
                    order.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? orderByMethodName : orderByDescendingMethodName,
                    new Type[] { source.ElementType, selector.Type },
                    orderExpression, System.Linq.Expressions.Expression.Lambda(selector, new System.Linq.Expressions.ParameterExpression[] { Criteria<T>.Parameter }));

                // Every key after the first must be a secondary sort. Sorting by Name then Age
                // gives OrderBy(Name).ThenBy(Age) rather than a second OrderBy that would replace
                // the first.
                orderByMethodName = "ThenBy";
                orderByDescendingMethodName = "ThenByDescending";
            }

            // With no orders, the unchanged source expression goes back to the provider and yields
            // an equivalent query.
            return source.Provider.CreateQuery<T>(orderExpression);
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FirstResult", this.FirstResult);
            info.AddValue("MaxResults", this.MaxResults);
            info.AddValue("Filter", this.Filter);
            info.AddValue("Orders", this.Orders);
            info.AddValue("Parameters", this.Parameters);
        }
    }
}
