/*
 * Typed front ends for a lambda criterion whose predicate takes the entity plus one to seven extra
 * arguments; each class only forwards the predicate and its argument values to the base
 * LambdaExpression<T> and adds no state of its own.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace Bravaria.Linq.Criterion
{
	[Serializable]
	public class LambdaExpression<T, A0, A1, A2, A3, A4, A5, A6> : LambdaExpression<T>
		where T : class
	{
		/// <summary>
		/// Seven-argument form: arg0 through arg6 are passed to the base in the same order as the
		/// predicate's A0 through A6 parameters, so callers must supply them positionally to match
		/// the lambda.
		/// </summary>
		public LambdaExpression(Expression<Func<T, A0, A1, A2, A3, A4, A5, A6, bool>> predicate,
			A0 arg0,
			A1 arg1,
			A2 arg2,
			A3 arg3,
			A4 arg4,
			A5 arg5,
			A6 arg6)
			: base(predicate, arg0, arg1, arg2, arg3, arg4, arg5, arg6) { }

		/// <summary>
		/// Deserialization constructor used by ISerializable formatters; it adds nothing and leaves
		/// all reading of info to the base constructor.
		/// </summary>
		protected LambdaExpression(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}

	[Serializable]
	public class LambdaExpression<T, A0, A1, A2, A3, A4, A5> : LambdaExpression<T>
		where T : class
	{
		public LambdaExpression(Expression<Func<T, A0, A1, A2, A3, A4, A5, bool>> predicate,
			A0 arg0,
			A1 arg1,
			A2 arg2,
			A3 arg3,
			A4 arg4,
			A5 arg5)
			: base(predicate, arg0, arg1, arg2, arg3, arg4, arg5) { }

		protected LambdaExpression(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}

	[Serializable]
	public class LambdaExpression<T, A0, A1, A2, A3, A4> : LambdaExpression<T>
		where T : class
	{
		/// <summary>
		/// Five-argument form; every arity follows the same pattern, and only the number of generic
		/// arguments and values changes.
		/// </summary>
		public LambdaExpression(Expression<Func<T, A0, A1, A2, A3, A4, bool>> predicate,
			A0 arg0,
			A1 arg1,
			A2 arg2,
			A3 arg3,
			A4 arg4)
			: base(predicate, arg0, arg1, arg2, arg3, arg4) { }

		protected LambdaExpression(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}

	[Serializable]
	public class LambdaExpression<T, A0, A1, A2, A3> : LambdaExpression<T>
		where T : class
	{
		public LambdaExpression(Expression<Func<T, A0, A1, A2, A3, bool>> predicate,
			A0 arg0,
			A1 arg1,
			A2 arg2,
			A3 arg3)
			: base(predicate, arg0, arg1, arg2, arg3) { }

		protected LambdaExpression(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}

	[Serializable]
	public class LambdaExpression<T, A0, A1, A2> : LambdaExpression<T>
		where T : class
	{
		public LambdaExpression(Expression<Func<T, A0, A1, A2, bool>> predicate,
			A0 arg0,
			A1 arg1,
			A2 arg2)
			: base(predicate, arg0, arg1, arg2) { }

		protected LambdaExpression(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}

	[Serializable]
	public class LambdaExpression<T, A0, A1> : LambdaExpression<T>
		where T : class
	{
		public LambdaExpression(Expression<Func<T, A0, A1, bool>> predicate,
			A0 arg0,
			A1 arg1)
			: base(predicate, arg0, arg1) { }

		protected LambdaExpression(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}

	[Serializable]
	public class LambdaExpression<T, A0> : LambdaExpression<T>
		where T : class
	{
		/// <summary>
		/// Smallest form, where the predicate sees the entity and the single extra value arg0.
		/// </summary>
		public LambdaExpression(Expression<Func<T, A0, bool>> predicate,
			A0 arg0)
			: base(predicate, arg0) { }

		protected LambdaExpression(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}
}
