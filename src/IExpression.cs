namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// 検索条件の式
    /// </summary>
    /// <typeparam name="T">式対象のエンティティのクラス</typeparam>
    public interface IExpression<T>
        where T : class
    {
        /// <summary>
        /// LINQの式に変換する
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        System.Linq.Expressions.Expression ToLinqExpression(Criteria<T> criteria, System.Linq.Expressions.ParameterExpression parameter);
    }
}
