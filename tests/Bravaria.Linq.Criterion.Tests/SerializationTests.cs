/*
 * Checks that criteria survive serialization. Each case compares the names a criteria yields
 * directly, after a string round trip and after a binary round trip through CriteriaHelper. The
 * cases cover orders with paging, captured variables, bound lambda arguments, constants of many
 * types and many expression node kinds. They also check the NotSupportedException raised for an
 * Invoke node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Xunit;
using static Bravaria.Linq.Criterion.Tests.CriteriaTests;

namespace Bravaria.Linq.Criterion.Tests
{
	public class SerializationTests
	{
		private static void AssertRoundTrips(IExpression<Person> filter, string expected)
		{
			AssertRoundTrips(new Criteria<Person>(filter), expected);
		}

		private static void AssertRoundTrips(Criteria<Person> criteria, string expected)
		{
			Assert.Equal(expected, Names(criteria));
			Assert.Equal(expected, Names(CriteriaHelper.DeserializeFromString<Person>(CriteriaHelper.SerializeToString(criteria))));
			Assert.Equal(expected, Names(CriteriaHelper.DeserializeFromBinary<Person>(CriteriaHelper.SerializeToBinary(criteria))));
		}

		[Fact]
		public void SimpleCriteriaRoundTripsWithOrdersAndPaging()
		{
			var filter = (new EqExpression<Person>("Address.City", "Tokyo") | new InExpression<Person, string>("Address.City", new[] { "Osaka" }))
				& new BetweenExpression<Person>("Age", 25, 35);
			var criteria = new Criteria<Person>(filter) { FirstResult = 1, MaxResults = 3 };
			criteria.AddOrder("Age", ListSortDirection.Descending);
			criteria.AddOrder(p => p.Name, true);
			// Tokyo or Osaka aged 25 to 35 gives Ann, Bob, Cid and Eve; Age descending then Name
			// gives Cid, Bob, Eve, Ann, and skipping one with a page of three leaves Bob, Eve and
			// Ann.
			AssertRoundTrips(criteria, "Bob,Eve,Ann");

			var foreign = CriteriaHelper.SerializeToString(new Criteria<Person>(new EqExpression<Person>("Name", new Version(1, 0))));
			// A criteria holding a Version value serializes to a string, but reading it back is
			// expected to fail with SerializationException.
			Assert.Throws<SerializationException>(() => CriteriaHelper.DeserializeFromString<Person>(foreign));
		}

		[Fact]
		public void LambdaPredicatesRoundTrip()
		{
			var minAge = 30;
			var cities = new List<string> { "Tokyo", "Nagoya" };
			// minAge and cities are captured variables, so the round trip passes only if they are
			// carried as values, the list as a collection constant.
			AssertRoundTrips(new LambdaExpression<Person>(p => p.Age >= minAge && cities.Contains(p.Address.City)), "Cid,Dan,Eve");
			AssertRoundTrips(new LambdaExpression<Person, string, int>((p, suffix, min) => p.Name.EndsWith(suffix) && p.Age > min, "n", 30), "Dan");
			// Combines a nested lambda, a conditional and a nullable conversion: three-letter tags
			// and a score above 5.5 leave Ann (7) and Eve (20), while Bob's null score counts as
			// 0.
			AssertRoundTrips(new LambdaExpression<Person>(p => p.Tags.Any(t => t.Length == 3) && (p.Score.HasValue ? (double)p.Score : 0.0) > 5.5), "Ann,Eve");
			AssertRoundTrips(new EqExpression<Person>("Address.City", "Tokyo").And((p, a) => p.Age > a, 26), "Cid,Eve");
		}

		[Fact]
		public void ConstantsOfEachKindRoundTrip()
		{
			var born = People[1].Born;
			var danId = DanId;
			var rank = Rank.High;
			var salary = 150.25m;
			var letter = 'C';
			int? minScore = 5;
			int? noScore = null;
			string nothing = null;
			var cities = new[] { "Osaka", "Nagoya" };
			var scores = new List<int?> { null, 3 };
			// The predicates capture a DateTime, Guid, enum, decimal, char, nullable int, null
			// string, string array and a List<int?> with a null item; the tab-and-newline string
			// must keep its length of three for the last case to match.
			var cases = new (Expression<Func<Person, bool>>, string)[]
			{
				(p => p.Born == born, "Bob,Eve"),
				(p => p.Id != danId && p.Rank == rank, "Bob,Eve"),
				(p => p.Salary == salary || p.Name[0] == letter, "Cid,Eve"),
				(p => p.Score > minScore && p.Address.City != nothing, "Ann,Cid,Eve"),
				(p => p.Score == noScore || Array.IndexOf(cities, p.Address.City) >= 0, "Bob,Dan"),
				(p => scores.Contains(p.Score) && (p.Name + "\t \n").Length == 6, "Bob,Dan"),
			};
			foreach (var (predicate, expected) in cases)
			{
				AssertRoundTrips(new LambdaExpression<Person>(predicate), expected);
			}
		}

		[Fact]
		public void NodeKindsRoundTrip()
		{
			// Covers TypeIs, New with a constructor, NewArrayInit, ArrayIndex, ArrayLength,
			// Negate, Coalesce, Not and two sibling lambdas that both name their parameter t;
			// excluding tag a (Ann) and a four-letter tag (Dan) leaves Bob, Cid and Eve.
			AssertRoundTrips(new LambdaExpression<Person>(p =>
				(object)p.Address is Address
				&& new DateTime(p.Age, 1, 1).Year == p.Age
				&& new[] { p.Name, "x" }[1] == "x"
				&& new[] { p.Name }.Length == 1
				&& -p.Age < 0
				&& (p.Score ?? 0) >= 0
				&& !(p.Tags.Any(t => t == "a") || p.Tags.Any(t => t.Length == 4))), "Bob,Cid,Eve");
		}

		[Fact]
		public void UnsupportedNodeIsNamed()
		{
			Func<int, bool> adult = age => age >= 20;
			var criteria = new Criteria<Person>(new LambdaExpression<Person>(p => adult(p.Age)));
			// Invoking a captured delegate on p.Age stays an Invoke node because it depends on the
			// parameter, and the error message names that node type.
			var error = Assert.Throws<NotSupportedException>(() => CriteriaHelper.SerializeToString(criteria));
			Assert.Contains("Invoke", error.Message);
		}
	}
}
