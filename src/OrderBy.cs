/*
 * Describes one sort key, made of a property path and a direction, that can be built from a name,
 * a bool or a selector lambda and can be serialized; ToLinqExpression returns only the key
 * expression, so callers read SortDirection themselves.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Text;

namespace Bravaria.Linq.Criterion
{
	[Serializable]
	public class OrderBy<T> : IOrderBy<T>, ISerializable where T : class
	{
		public ListSortDirection SortDirection { get; private set; }

		public string PropertyName { get; private set; }

		public OrderBy(string propertyName, ListSortDirection sortDirection = ListSortDirection.Ascending)
		{
			// Null, empty and whitespace-only names all raise ArgumentNullException.
			if (string.IsNullOrWhiteSpace(propertyName))
			{
				throw new ArgumentNullException("propertyName");
			}

			PropertyName = propertyName;
			SortDirection = sortDirection;
		}

		public OrderBy(string propertyName, bool ascending)
			: this(propertyName, ascending ? ListSortDirection.Ascending : ListSortDirection.Descending)
		{
		}

		/// <summary>
		/// The selector is reduced to a dotted path, so x =&gt; x.Customer.Name becomes
		/// "Customer.Name"; the direction is turned into a bool and back by the constructors it
		/// chains to.
		/// </summary>
		public OrderBy(Expression<Func<T, object>> selector, ListSortDirection sortDirection = ListSortDirection.Ascending)
			: this(new PropertyPathVisitor().GetPropertyPath(selector), sortDirection == ListSortDirection.Ascending)
		{
		}

		public OrderBy(Expression<Func<T, object>> selector, bool ascending)
			: this(selector, ascending ? ListSortDirection.Ascending : ListSortDirection.Descending)
		{
		}

		protected OrderBy(SerializationInfo info, StreamingContext context)
		{
			// The keys read here must match those written in GetObjectData.
			SortDirection = (ListSortDirection)info.GetValue("SortDirection", typeof(ListSortDirection));
			PropertyName = info.GetString("PropertyName");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("SortDirection", SortDirection);
			info.AddValue("PropertyName", PropertyName);
		}
	
		public Expression ToLinqExpression(Criteria<T> criteria, ParameterExpression parameter)
		{
			// Create nested property expression
			Expression property = ExpressionHelper.CrateNestExpressionProperty<T>(PropertyName, parameter);
			return property;
		}
	}
}
