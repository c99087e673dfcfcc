/*
 * Runs a small demo over five people. It filters them by city, by a value list and by a lambda
 * with a bound argument. It then combines filters with Or and And, sorts and pages the result, and
 * prints each query's matches, including a query rebuilt from its serialized text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bravaria.Linq.Criterion;

var people = new List<Person>
{
	new Person("Ann", 25, new Address("Tokyo")),
	new Person("Bob", 30, new Address("Osaka")),
	new Person("Cid", 35, new Address("Tokyo")),
	new Person("Dan", 40, new Address("Nagoya")),
	new Person("Eve", 30, new Address("Tokyo")),
};

void Show(string title, Criteria<Person> criteria)
{
	Console.WriteLine($"{title}: {string.Join(", ", criteria.AsQueryable(people).Select(p => $"{p.Name} ({p.Age}, {p.Address.City})"))}");
}

Show("City = Tokyo", new Criteria<Person>(new EqExpression<Person>("Address.City", "Tokyo")));
Show("City in Osaka, Nagoya", new Criteria<Person>(new InExpression<Person, string>(p => p.Address.City, new[] { "Osaka", "Nagoya" })));
Show("Age > 30 (lambda)", new Criteria<Person>(new LambdaExpression<Person, int>((p, age) => p.Age > age, 30)));

// Tokyo or Age >= 40 matches Ann, Cid, Dan and Eve, and excluding Ann leaves Cid, Dan and Eve.
var filter = new EqExpression<Person>("Address.City", "Tokyo").Or(new GeExpression<Person>("Age", 40)).And(p => p.Name != "Ann");
var paged = new Criteria<Person>(filter) { FirstResult = 1, MaxResults = 2 };
// False means descending, so Age gives Dan, Cid, Eve; skipping one and taking two prints Cid and
// Eve.
paged.AddOrder("Age", false);
paged.AddOrder(p => p.Name, true);
Show("(Tokyo or Age >= 40) and not Ann, by Age desc, Name, page 2 of size 2", paged);

var text = CriteriaHelper.SerializeToString(paged);
Show($"Same after a round trip through {text.Length} Base64 characters", CriteriaHelper.DeserializeFromString<Person>(text));

public record Address(string City);

public record Person(string Name, int Age, Address Address);
