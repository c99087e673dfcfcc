/*
 * Abstract base for criteria built from two property names, a left one and a right one, stored as
 * given without any validation.
 */
using System;
using System.Linq.Expressions;

namespace Bravaria.Linq.Criterion
{
	[Serializable]
	public abstract class PropertyExpression<T> : AbstractExpression<T>
		where T : class
	{
		public string LHSPropertyName { get; private set; }

		public string RHSPropertyName { get; private set; }

		protected PropertyExpression( string lhsPropertyName, string rhsPropertyName )
		{
			LHSPropertyName = lhsPropertyName;
			RHSPropertyName = rhsPropertyName;
		}
	}
}
