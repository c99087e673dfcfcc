using System.ComponentModel;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// 並び順
    /// </summary>
    /// <typeparam name="T">式対象のエンティティのクラス</typeparam>
    public interface IOrderBy<T>
        where T : class
    {
        /// <summary>
        /// 並び順
        /// </summary>
        ListSortDirection SortDirection { get; }

        /// <summary>
        /// 並び替えるプロパティのLINQの式に変換する
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        System.Linq.Expressions.Expression ToLinqExpression(Criteria<T> criteria, System.Linq.Expressions.ParameterExpression parameter);
    }
}
