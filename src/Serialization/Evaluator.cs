using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Bravaria.Linq.Criterion.Serialization
{
	/// <summary>
	/// Performs evaluation & replacement of independent sub-trees
	/// </summary>
	internal static class Evaluator
	{
		/// <summary>
		/// Performs evaluation and replacement of independent sub-trees
		/// </summary>
		/// <param name="expression">The root of the expression tree.</param>
		/// <param name="fnCanBeEvaluated">A function that decides whether a given expression node can be part of the local function.</param>
		/// <returns>A new tree with sub-trees evaluated and replaced.</returns>
		public static Expression PartialEval(Expression expression, Func<Expression, bool> fnCanBeEvaluated)
		{
			// Nominating must run before evaluation, because SubtreeEvaluator replaces only nodes
			// found in the candidate set.
			Nominator nominator = new Nominator(fnCanBeEvaluated);
			SubtreeEvaluator subtreeEvaluator = new SubtreeEvaluator(nominator.Nominate(expression));
			return subtreeEvaluator.Eval(expression);
		}

		/// <summary>
		/// Performs evaluation and replacement of independent sub-trees
		/// </summary>
		/// <param name="expression">The root of the expression tree.</param>
		/// <returns>A new tree with sub-trees evaluated and replaced.</returns>
		public static Expression PartialEval(Expression expression)
		{
			return PartialEval(expression, CanBeEvaluatedLocally);
		}

		private static bool CanBeEvaluatedLocally(Expression expression)
		{
			// Any subtree that contains a parameter stays unevaluated, so it is still evaluated
			// per record.
			return expression.NodeType != ExpressionType.Parameter;
		}

		/// <summary>
		/// Evaluates & replaces sub-trees when first candidate is reached (top-down)
		/// </summary>
		class SubtreeEvaluator : ExpressionVisitor
		{
			HashSet<Expression> candidates;

			internal SubtreeEvaluator(HashSet<Expression> candidates)
			{
				this.candidates = candidates;
			}

			internal Expression Eval(Expression exp)
			{
				return Visit(exp);
			}

			public override Expression Visit(Expression exp)
			{
				if (exp == null)
				{
					return null;
				}
				// The walk is top-down, so the largest independent subtree is replaced as one
				// constant and its children are never visited.
				if (candidates.Contains(exp))
				{
					return Evaluate(exp);
				}
				return base.Visit(exp);
			}

			private Expression Evaluate(Expression e)
			{
				// A constant is returned as it is, which avoids compiling a lambda for it.
				if (e.NodeType == ExpressionType.Constant)
				{
					return e;
				}

				// Custom: if type is Lambda, do not evaluate due to weird behavior
				if (e.NodeType == ExpressionType.Lambda)
				{
					return e;
				}

				// Compiling runs once per candidate. Any exception thrown inside reaches the
				// caller wrapped by DynamicInvoke.
				var lambda = Expression.Lambda(e);
				var fn = lambda.Compile();

				object value = fn.DynamicInvoke(null);
				// Keeps the node's static type, so an interface or nullable typed node keeps that
				// type.
				return Expression.Constant(value, e.Type);
			}
		}

		/// <summary>
		/// Performs bottom-up analysis to determine which nodes can possibly
		/// be part of an evaluated sub-tree.
		/// </summary>
		class Nominator : ExpressionVisitor
		{
			Func<Expression, bool> fnCanBeEvaluated;
			HashSet<Expression> candidates;
			bool cannotBeEvaluated;

			internal Nominator(Func<Expression, bool> fnCanBeEvaluated)
			{
				this.fnCanBeEvaluated = fnCanBeEvaluated;
			}

			internal HashSet<Expression> Nominate(Expression expression)
			{
				candidates = new HashSet<Expression>();
				Visit(expression);
				return candidates;
			}

			/// <summary>
			/// Bottom-up: a node becomes a candidate only if every child can be evaluated and the
			/// predicate accepts the node itself.
			/// </summary>
			public override Expression Visit(Expression expression)
			{
				if (expression != null)
				{
					// Saving the flag keeps a sibling's result separate from this node's own
					// children.
					var saveCannotBeEvaluated = cannotBeEvaluated;
					cannotBeEvaluated = false;

					base.Visit(expression);

					if (!cannotBeEvaluated)
					{
						if (fnCanBeEvaluated(expression))
						{
							candidates.Add(expression);
						}
						else
						{
							cannotBeEvaluated = true;
						}
					}

					// A child that cannot be evaluated also marks its parent, so a parameter
					// blocks every ancestor.
					cannotBeEvaluated |= saveCannotBeEvaluated;
				}
				return expression;
			}
		}

	}
}
