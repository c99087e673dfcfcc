/*
 * Defines a five-person fixture and xUnit tests that check which names each filter, combination,
 * ordering and page yields. Names runs a criteria over the shared list and joins the matches in
 * result order, so each expected string also pins the order. Bob and Eve share an age, and so a
 * Born value; Ann, Cid and Eve share a city. The filter, sort and serialization tests rely on
 * these overlaps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xunit;

namespace Bravaria.Linq.Criterion.Tests
{
	public enum Rank { Low, High }

	public class Address
	{
		public string City { get; set; }
	}

	public class Person
	{
		public string Name { get; set; }
		public int Age { get; set; }
		public Address Address { get; set; }
		public List<string> Tags { get; set; }
		public DateTime Born { get; set; }
		public decimal Salary { get; set; }
		public Guid Id { get; set; }
		public Rank Rank { get; set; }
		public int? Score { get; set; }
	}

	public class CriteriaTests
	{
		/// <summary>
		/// Fixed for the run so that tests can refer to Dan's Id; every other person gets a fresh
		/// Guid.
		/// </summary>
		public static readonly Guid DanId = Guid.NewGuid();

		public static readonly List<Person> People = new List<Person>
		{
			New("Ann", 25, "Tokyo", 100.5m, Rank.Low, 7, "a", "abc"),
			New("Bob", 30, "Osaka", 200m, Rank.High, null, "xyz"),
			New("Cid", 35, "Tokyo", 300m, Rank.Low, 12),
			New("Dan", 40, "Nagoya", 400m, Rank.High, 3, "abcd"),
			New("Eve", 30, "Tokyo", 150.25m, Rank.High, 20, "abc"),
		};

		private static Person New(string name, int age, string city, decimal salary, Rank rank, int? score, params string[] tags)
		{
			// Born is derived from age, so Bob and Eve, both 30, hold the same Utc instant,
			// including milliseconds.
			return new Person
			{
				Name = name, Age = age, Address = new Address { City = city }, Tags = tags.ToList(),
				Born = new DateTime(2026 - age, 4, 1, 8, 30, 15, 250, DateTimeKind.Utc), Salary = salary,
				Id = name == "Dan" ? DanId : Guid.NewGuid(), Rank = rank, Score = score,
			};
		}

		/// <summary>
		/// The list itself is passed; the IQueryable source is exercised separately in the first
		/// test.
		/// </summary>
		public static string Names(Criteria<Person> criteria)
		{
			return string.Join(",", criteria.AsQueryable(People).Select(p => p.Name));
		}

		public static string Names(IExpression<Person> filter)
		{
			return Names(new Criteria<Person>(filter));
		}

		[Fact]
		public void ComparisonsFilterOnDottedPathThroughBothSources()
		{
			Assert.Equal("Ann,Cid,Eve", Names(new EqExpression<Person>("Address.City", "Tokyo")));
			Assert.Equal("Bob,Dan", Names(new NotEqExpression<Person>("Address.City", "Tokyo")));
			Assert.Equal("Cid,Dan", Names(new GtExpression<Person>("Age", 30)));
			Assert.Equal("Bob,Cid,Dan,Eve", Names(new GeExpression<Person>("Age", 30)));
			Assert.Equal("Ann", Names(new LtExpression<Person>("Age", 30)));
			Assert.Equal("Ann,Bob,Eve", Names(new LeExpression<Person>("Age", 30)));
			// Between includes both ends: 30 and 35 match Bob, Eve and Cid, but not Ann at 25 or
			// Dan at 40.
			Assert.Equal("Bob,Cid,Eve", Names(new BetweenExpression<Person>("Age", 30, 35)));

			// Passes People.AsQueryable() instead of the list, so the IQueryable source is covered
			// too.
			var queryable = new Criteria<Person>(new EqExpression<Person>("Address.City", "Osaka")).AsQueryable(People.AsQueryable());
			Assert.Equal(new[] { "Bob" }, queryable.Select(p => p.Name));
		}

		[Fact]
		public void InAndNotInByNameAndBySelector()
		{
			Assert.Equal("Bob,Dan", Names(new InExpression<Person, string>("Address.City", new[] { "Osaka", "Nagoya" })));
			Assert.Equal("Ann,Dan", Names(new InExpression<Person, int>(p => p.Age, new[] { 25, 40 })));
			Assert.Equal("Ann,Cid,Eve", Names(new NotInExpression<Person, string>(p => p.Address.City, new[] { "Osaka", "Nagoya" })));
			Assert.Equal("Bob,Cid,Eve", Names(new NotInExpression<Person, int>("Age", new[] { 25, 40 })));
		}

		[Fact]
		public void LambdaPredicateFilters()
		{
			Assert.Equal("Ann,Eve", Names(new LambdaExpression<Person>(p => p.Tags.Contains("abc"))));
		}

		[Fact]
		public void LambdaArgumentsBecomeConstantsInOrder()
		{
			// Arguments after the predicate bind, in order, to the lambda's parameters after the
			// entity; here a is 30, so ages above 30 leave Cid and Dan.
			Assert.Equal("Cid,Dan", Names(new LambdaExpression<Person, int>((p, a) => p.Age > a, 30)));
			Assert.Equal("Bob,Eve", Names(new LambdaExpression<Person, int, string>((p, a, c) => p.Age == a && p.Address.City != c, 30, "Nagoya")));
			// Ages 30 to 34 in Tokyo, excluding Cid, with 1 + 2 + 3 == 6 true, leave only Eve.
			Assert.Equal("Eve", Names(new LambdaExpression<Person, int, int, string, string, int, int, int, int>(
				(p, a0, a1, a2, a3, a4, a5, a6, a7) => p.Age >= a0 && p.Age <= a1 && p.Address.City == a2 && p.Name != a3 && a4 + a5 + a6 == a7,
				30, 34, "Tokyo", "Cid", 1, 2, 3, 6)));

			var tokyo = new EqExpression<Person>("Address.City", "Tokyo");
			Assert.Equal("Cid,Eve", Names(tokyo.And((p, a) => p.Age >= a, 30)));
			// The right side matches only Bob (Age 30, name starting with B and equal to B + ob);
			// Or with Tokyo adds Ann, Cid and Eve, printed in list order.
			Assert.Equal("Ann,Bob,Cid,Eve", Names(tokyo.Or((p, a, b, c, d) => p.Age == a && p.Name.StartsWith(b) && p.Name == c + d, 30, "B", "B", "ob")));
		}

		[Fact]
		public void AndOrByOperatorsAndExtensions()
		{
			var tokyo = new EqExpression<Person>("Address.City", "Tokyo");
			var thirty = new GeExpression<Person>("Age", 30);
			var young = new LtExpression<Person>("Age", 30);

			Assert.Equal("Cid,Eve", Names(tokyo & thirty));
			Assert.Equal("Ann,Bob,Cid,Dan,Eve", Names(tokyo | thirty));
			Assert.Equal("Cid,Eve", Names(tokyo.And(thirty)));
			// Matches come out in source order whatever the operand order: young Ann, then Tokyo's
			// Cid and Eve.
			Assert.Equal("Ann,Cid,Eve", Names(young.Or(tokyo)));
			Assert.Equal("Bob,Dan", Names(thirty.And(p => p.Address.City != "Tokyo")));
			Assert.Equal("Ann,Dan", Names(young.Or(p => p.Age == 40)));
		}

		[Fact]
		public void OrdersBySeveralKeysInEachForm()
		{
			var all = new GtExpression<Person>("Age", 0);
			var first = new Criteria<Person>(all);
			first.AddOrder("Address.City", true);
			first.AddOrder(p => p.Age, ListSortDirection.Descending);
			// True means ascending, so City puts Nagoya's Dan, then Osaka's Bob, then Tokyo's
			// three by age descending: Cid 35, Eve 30, Ann 25.
			Assert.Equal("Dan,Bob,Cid,Eve,Ann", Names(first));

			var second = new Criteria<Person>(all);
			second.AddOrder(p => p.Address.City, false);
			second.AddOrder("Name", ListSortDirection.Descending);
			// City descending, then name descending, gives Eve, Cid, Ann in Tokyo, then Bob in
			// Osaka, then Dan in Nagoya.
			Assert.Equal("Eve,Cid,Ann,Bob,Dan", Names(second));
		}

		[Fact]
		public void PagesAfterOrdering()
		{
			var criteria = new Criteria<Person>(new GtExpression<Person>("Age", 0)) { FirstResult = 1, MaxResults = 2 };
			criteria.AddOrder("Name", false);
			// Names descending give Eve, Dan, Cid, Bob, Ann; skipping one and taking two leaves
			// Dan and Cid, which shows that paging runs after sorting.
			Assert.Equal("Dan,Cid", Names(criteria));
		}

		[Fact]
		public void ArgumentErrors()
		{
			// A blank or empty property name throws ArgumentNullException, not ArgumentException.
			Assert.Throws<ArgumentNullException>(() => new EqExpression<Person>(" ", 1));
			Assert.Throws<ArgumentNullException>(() => new BetweenExpression<Person>("", 1, 2));
			Assert.Throws<ArgumentNullException>(() => new OrderBy<Person>(""));
			Assert.Throws<ArgumentNullException>(() => new InExpression<Person, int>("", new[] { 1 }));
			Assert.Throws<ArgumentNullException>(() => new InExpression<Person, int>("Age", null));
			// An empty value list throws ArgumentException, while a null one throws
			// ArgumentNullException.
			Assert.Throws<ArgumentException>(() => new NotInExpression<Person, int>("Age", new int[0]));
			Assert.Throws<ArgumentNullException>(() => new Criteria<Person>(null));
			Assert.Throws<ArgumentNullException>(() => new LambdaExpression<Person>(null));
			Assert.Throws<ArgumentNullException>(() => new EqExpression<Person>("Age", 1).And((IExpression<Person>)null));
			Assert.Throws<ArgumentNullException>(() => CriteriaHelper.SerializeToString<Person>(null));
			Assert.Throws<ArgumentNullException>(() => CriteriaHelper.DeserializeFromString<Person>(" "));
			Assert.Throws<ArgumentNullException>(() => CriteriaHelper.DeserializeFromBinary<Person>(null));
		}
	}
}
