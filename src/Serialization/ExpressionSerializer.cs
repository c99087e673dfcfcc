/*
 * Turns a LINQ expression tree into a tree of XML elements and rebuilds it. Write recurses over
 * the tree, naming each element after its node type and storing types, members and methods as
 * assembly-qualified names or signature text, and constants as invariant text. Serialize first
 * folds parameter-independent sub-trees into constants. Deserialize recurses the other way,
 * resolving those names again. It keeps a stack of lambda parameters in an instance field so that
 * Parameter nodes come back as the same objects the enclosing Lambda declares.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;

namespace Bravaria.Linq.Criterion.Serialization
{
	/// <summary>
	/// Writes an expression tree as XML and reads it back
	/// </summary>
	public class ExpressionSerializer
	{
		/// <summary>
		/// Members and methods are always looked up on the declaring type written beside them, so
		/// DeclaredOnly suffices; non-public and static members are included so that any such
		/// member can be found again.
		/// </summary>
		private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

		/// <summary>
		/// Parameters of the lambdas being read, innermost last.
		/// </summary>
		private readonly List<ParameterExpression> parameters = new List<ParameterExpression>();

		/// <summary>
		/// Writes the expression as XML, after its independent sub-trees are evaluated into constants.
		/// </summary>
		/// <param name="expression">The root of the expression tree.</param>
		/// <returns>One element a node, named after its node type.</returns>
		public XElement Serialize(Expression expression)
		{
			return Write(Evaluator.PartialEval(expression));
		}

		/// <summary>
		/// Reads an expression written by <see cref="Serialize"/>.
		/// </summary>
		/// <param name="element">The root element.</param>
		/// <returns>The expression tree.</returns>
		public Expression Deserialize(XElement element)
		{
			// Write stores NodeType.ToString() as the element name, so an unknown name makes
			// Enum.Parse throw.
			var nodeType = (ExpressionType)Enum.Parse(typeof(ExpressionType), element.Name.LocalName);
			var type = ReadType(element.Attribute("Type").Value);
			var children = element.Elements().ToList();
			switch (nodeType)
			{
				case ExpressionType.Lambda:
					// Write puts the parameters first and the body last, so every child but the
					// last is a parameter; they are built here rather than through the Parameter
					// case, which only looks parameters up.
					var lambdaParameters = children.Take(children.Count - 1)
						.Select(p => Expression.Parameter(ReadType(p.Attribute("Type").Value), p.Attribute("Name").Value)).ToList();
					// Pushed before the body is read so Parameter nodes inside it resolve, and
					// popped afterwards so a sibling lambda, such as a second Any in the same
					// predicate, sees only its own parameters.
					parameters.AddRange(lambdaParameters);
					var body = Deserialize(children.Last());
					parameters.RemoveRange(parameters.Count - lambdaParameters.Count, lambdaParameters.Count);
					return Expression.Lambda(type, body, lambdaParameters);
				case ExpressionType.Parameter:
					// Last picks the innermost parameter when an inner lambda reuses an outer
					// name, and it throws for an unknown name; the existing object is returned
					// because a compiled lambda fails if its body refers to a parameter object it
					// does not declare.
					return parameters.Last(p => p.Name == element.Attribute("Name").Value);
				case ExpressionType.Constant:
					// The declared type is passed because ValueType holds the runtime type: an
					// int? constant 5 is written as Int32 and must come back typed int?, and a
					// null value has no ValueType at all.
					return Expression.Constant(ReadValue(element), type);
				case ExpressionType.MemberAccess:
					// Single throws if the declaring type has no member of that name or more than
					// one; no child means a static member.
					var member = ReadType(element.Attribute("MemberType").Value).GetMember(element.Attribute("Member").Value, Members).Single();
					return Expression.MakeMemberAccess(children.Count == 0 ? null : Deserialize(children[0]), member);
				case ExpressionType.Call:
					var method = ReadMethod(element);
					// Write stores the target object before the arguments, so for an instance
					// method the first child is the object and the rest are the arguments.
					var instance = method.IsStatic ? null : Deserialize(children[0]);
					return Expression.Call(instance, method, children.Skip(method.IsStatic ? 0 : 1).Select(Deserialize));
				case ExpressionType.Conditional:
					return Expression.Condition(Deserialize(children[0]), Deserialize(children[1]), Deserialize(children[2]), type);
				case ExpressionType.TypeIs:
					return Expression.TypeIs(Deserialize(children[0]), ReadType(element.Attribute("TypeOperand").Value));
				case ExpressionType.New:
					var constructor = element.Attribute("Constructor");
					// A NewExpression without a constructor is a value type's default
					// construction, which Write leaves without a Constructor attribute.
					return constructor == null
						? Expression.New(type)
						: Expression.New((ConstructorInfo)FindMethod(type, constructor.Value), children.Select(Deserialize));
				case ExpressionType.NewArrayInit:
					return Expression.NewArrayInit(type.GetElementType(), children.Select(Deserialize));
				default:
					// Unary nodes hold one operand, binary nodes two.
					return children.Count == 1
						? Expression.MakeUnary(nodeType, Deserialize(children[0]), type, ReadMethod(element))
						: Expression.MakeBinary(nodeType, Deserialize(children[0]), Deserialize(children[1]), (bool)element.Attribute("LiftToNull"), ReadMethod(element));
			}
		}

		/// <summary>
		/// Type-specific attributes are added first, then child elements in the order Deserialize
		/// reads them back.
		/// </summary>
		private static XElement Write(Expression expression)
		{
			var element = new XElement(expression.NodeType.ToString(), new XAttribute("Type", WriteType(expression.Type)));
			switch (expression)
			{
				case LambdaExpression lambda:
					element.Add(lambda.Parameters.Select(Write), Write(lambda.Body));
					break;
				case ParameterExpression parameter:
					element.Add(new XAttribute("Name", parameter.Name));
					break;
				case ConstantExpression constant:
					WriteValue(element, constant.Value);
					break;
				case MemberExpression member:
					element.Add(new XAttribute("MemberType", WriteType(member.Member.DeclaringType)), new XAttribute("Member", member.Member.Name));
					if (member.Expression != null)
					{
						element.Add(Write(member.Expression));
					}
					break;
				case UnaryExpression unary:
					WriteMethod(element, unary.Method);
					element.Add(Write(unary.Operand));
					break;
				case BinaryExpression binary:
					WriteMethod(element, binary.Method);
					element.Add(new XAttribute("LiftToNull", binary.IsLiftedToNull), Write(binary.Left), Write(binary.Right));
					break;
				case MethodCallExpression call:
					WriteMethod(element, call.Method);
					if (call.Object != null)
					{
						element.Add(Write(call.Object));
					}
					element.Add(call.Arguments.Select(Write));
					break;
				case ConditionalExpression conditional:
					element.Add(Write(conditional.Test), Write(conditional.IfTrue), Write(conditional.IfFalse));
					break;
				// Only TypeIs and NewArrayInit are handled for these node classes; TypeEqual and
				// NewArrayBounds fall through to the default throw, as does any node kind without
				// a case, such as Invoke.
				case TypeBinaryExpression typeBinary when typeBinary.NodeType == ExpressionType.TypeIs:
					element.Add(new XAttribute("TypeOperand", WriteType(typeBinary.TypeOperand)), Write(typeBinary.Expression));
					break;
				case NewExpression newExpression:
					if (newExpression.Constructor != null)
					{
						element.Add(new XAttribute("Constructor", newExpression.Constructor.ToString()));
					}
					element.Add(newExpression.Arguments.Select(Write));
					break;
				case NewArrayExpression newArray when newArray.NodeType == ExpressionType.NewArrayInit:
					element.Add(newArray.Expressions.Select(Write));
					break;
				default:
					throw new NotSupportedException(string.Format("Node type {0} is not supported", expression.NodeType));
			}
			return element;
		}

		/// <summary>
		/// A generic method is written as its definition and its type arguments.
		/// </summary>
		private static void WriteMethod(XElement element, MethodInfo method)
		{
			if (method == null)
			{
				return;
			}
			// Methods are matched by their ToString text, which includes the parameter types and
			// so tells overloads apart. The generic definition is written because GetMembers
			// returns definitions, whose text would not match a closed method such as Any<String>.
			element.Add(
				new XAttribute("MethodType", WriteType(method.DeclaringType)),
				new XAttribute("Method", (method.IsGenericMethod ? method.GetGenericMethodDefinition() : method).ToString()));
			if (method.IsGenericMethod)
			{
				// Assembly-qualified names contain commas, so the type arguments are joined with
				// ';' and ReadMethod splits on it.
				element.Add(new XAttribute("GenericArguments", string.Join(";", method.GetGenericArguments().Select(WriteType))));
			}
		}

		private static MethodInfo ReadMethod(XElement element)
		{
			var signature = element.Attribute("Method");
			if (signature == null)
			{
				return null;
			}
			var method = (MethodInfo)FindMethod(ReadType(element.Attribute("MethodType").Value), signature.Value);
			var arguments = element.Attribute("GenericArguments");
			// For example, Enumerable.Any<String> is found as the Any definition whose text
			// matches, then closed over String.
			return arguments == null ? method : method.MakeGenericMethod(arguments.Value.Split(';').Select(ReadType).ToArray());
		}

		private static MethodBase FindMethod(Type type, string signature)
		{
			// Single throws when no declared member has that text, or more than one does.
			return type.GetMembers(Members).OfType<MethodBase>().Single(m => m.ToString() == signature);
		}

		/// <summary>
		/// A null value is written without ValueType, a list or an array as one Item a value.
		/// </summary>
		private static void WriteValue(XElement element, object value)
		{
			if (value == null)
			{
				return;
			}
			element.Add(new XAttribute("ValueType", WriteType(value.GetType())));
			if (value is IEnumerable items && !(value is string))
			{
				// Each element becomes an Item, with no Value attribute when the element is null;
				// a List<int?> holding null and 3 gives an empty Item and one with Value 3.
				element.Add(items.Cast<object>().Select(item => new XElement("Item", item == null ? null : new XAttribute("Value", FormatScalar(item)))));
			}
			else
			{
				element.Add(new XAttribute("Value", FormatScalar(value)));
			}
		}

		private static object ReadValue(XElement element)
		{
			var valueType = element.Attribute("ValueType");
			if (valueType == null)
			{
				return null;
			}
			var type = ReadType(valueType.Value);
			var value = element.Attribute("Value");
			if (value != null)
			{
				return ParseScalar(value.Value, type);
			}
			// A collection constant has no Value attribute; its element type is the array's
			// element type or the first generic argument, so List<int?> gives int?.
			var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			var items = element.Elements("Item").ToList();
			var array = Array.CreateInstance(itemType, items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i].Attribute("Value");
				array.SetValue(item == null ? null : ParseScalar(item.Value, itemType), i);
			}
			// A non-array collection is built by passing the filled array to a constructor of its
			// type, as List<T> accepts an IEnumerable<T>; a type without such a constructor makes
			// Activator throw.
			return type.IsArray ? array : Activator.CreateInstance(type, array);
		}

		private static string FormatScalar(object value)
		{
			// DateTime uses the round-trip format so that ticks and Kind survive; ParseScalar
			// reads it back with RoundtripKind.
			return value is DateTime dateTime
				? dateTime.ToString("o", CultureInfo.InvariantCulture)
				: Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static object ParseScalar(string text, Type type)
		{
			// Nullable types parse as their underlying type. Enums parse by name, and Guid and
			// DateTime have their own parsers; every other type goes through Convert.ChangeType,
			// which throws for types that are not IConvertible.
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type.IsEnum)
			{
				return Enum.Parse(type, text);
			}
			if (type == typeof(Guid))
			{
				return Guid.Parse(text);
			}
			if (type == typeof(DateTime))
			{
				return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			}
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		private static string WriteType(Type type)
		{
			return type.AssemblyQualifiedName;
		}

		private static Type ReadType(string name)
		{
			// The true argument makes an unresolvable name throw instead of returning null.
			return Type.GetType(name, true);
		}
	}
}
