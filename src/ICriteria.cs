using System.Collections.Generic;
using System.Linq;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// 検索条件
    /// </summary>
    /// <typeparam name="T">式対象のエンティティのクラス</typeparam>
    public interface ICriteria<T>
        where T : class
    {
        int FirstResult { get; set; }

        int? MaxResults { get; set; }

        IExpression<T> Filter { get; }

        IList<IOrderBy<T>> Orders { get; }

        /// <summary>
        /// <see cref="IQueryable{T}"/> に変換する
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        IQueryable<T> AsQueryable(IQueryable<T> source);
    }
}
