/*
 * Unit checks of the static helpers: Japanese number grouping, hashing and Base64, short time
 * labels and second ticks, key-value parsing, and TableBase's cached dictionary. Make fills a
 * TableBase's private list by reflection, so GetTable can be tested without Unity's serializer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Serialize;
using Xunit;

public class HelperTests
{
	[Fact]
	public void ToJPNumberGroupsByFourDigitsAndSkipsZeroGroups()
	{
		// Digits go in groups of four under 万, 億, 兆 and 京, and an all-zero group is left out:
		// 100000001 splits as 1, 0000, 0001 and gives 1億1.
		Assert.Equal("0", NumberFormatHelper.toJPNumber(0));
		Assert.Equal("9999", NumberFormatHelper.toJPNumber(9999));
		Assert.Equal("1万", NumberFormatHelper.toJPNumber(10000));
		Assert.Equal("1億1", NumberFormatHelper.toJPNumber(100000001));
		Assert.Equal("1億2345万6789", NumberFormatHelper.toJPNumber(123456789));
		Assert.Equal("1844京6744兆737億955万1615", NumberFormatHelper.toJPNumber(ulong.MaxValue));
	}

	[Fact]
	public void StringHelperHashesEncodesAndReplaces()
	{
		// Lowercase hex digests of the standard MD5 test inputs.
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", StringHelper.MD5(""));
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", StringHelper.MD5("abc"));
		Assert.Equal("YWJj", StringHelper.ToBase64("abc"));
		Assert.Equal("日本語", StringHelper.FromBase64(StringHelper.ToBase64("日本語")));
		Assert.Throws<FormatException>(() => StringHelper.FromBase64("not base64!"));
		Assert.Equal("a\r\nb\r\n", StringHelper.RepString("a:b:"));
	}

	[Fact]
	public void ShortTimeTruncatesToTheLargestUnitAndTickSecCountsSeconds()
	{
		// Negative values and anything under 60 s give <1m; otherwise the count is truncated to
		// the largest whole unit, so 30 days plus 86399 s still reads 30d.
		Assert.Equal("<1m", TimeHelper.ShortTime(-5));
		Assert.Equal("<1m", TimeHelper.ShortTime(59));
		Assert.Equal("1m", TimeHelper.ShortTime(60));
		Assert.Equal("59m", TimeHelper.ShortTime(3599));
		Assert.Equal("1h", TimeHelper.ShortTime(3600));
		Assert.Equal("23h", TimeHelper.ShortTime(86399));
		Assert.Equal("1d", TimeHelper.ShortTime(86400));
		Assert.Equal("30d", TimeHelper.ShortTime(86400L * 30 + 86399));
		// Whole seconds since DateTime.MinValue: day 2 at 00:00:59.999 is 86400 + 59, with the
		// milliseconds dropped.
		Assert.Equal(86400L + 59, TimeHelper.TickSec(new DateTime(1, 1, 2, 0, 0, 59, 999)));
		// The two reads may straddle a second boundary, so the difference is 0 or -1.
		Assert.InRange(TimeHelper.TickSec() - TimeHelper.TickSec(DateTime.Now), -1, 0);
	}

	[Fact]
	public void ParseStrToTableReadsKeyValuePairs()
	{
		// A, B and the repeated E make the three keys. The later E wins, the tab inside B's value
		// is gone, and the nested-brace C entry is not among them.
		var t = HashtableHelper.ParseStrToTable("A{1}\r\nB{2\t3}C{x{y}D}E{5}E{6}");
		Assert.Equal(3, t.Count);
		Assert.Equal("1", t["A"]);
		Assert.Equal("23", t["B"]);
		Assert.Equal("6", t["E"]);
		var u = HashtableHelper.ParseStrToTable("a=1;b=2", ';', '=');
		Assert.Equal("2", u["b"]);
		Assert.Empty(HashtableHelper.ParseStrToTable(""));
	}

	class Pair : KeyAndValue<string, int> { public Pair(string k, int v) : base(k, v) { } }
	class Table : TableBase<string, int, Pair> { }

	// The list is filled as Unity's serializer fills it: through its private field.
	static Table Make(params Pair[] items)
	{
		var t = new Table();
		typeof(TableBase<string, int, Pair>).GetField("list", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(t, new List<Pair>(items));
		return t;
	}

	[Fact]
	public void TableBaseBuildsItsDictionaryOnceFromTheList()
	{
		var t = Make(new Pair("a", 1), new Pair("b", 2));
		Dictionary<string, int> d = t.GetTable();
		Assert.Equal(2, d["b"]);
		t.GetList().Add(new Pair("c", 3));
		// The first GetTable result is cached, so an item added to the list later is not seen.
		Assert.Same(d, t.GetTable());
		Assert.False(t.GetTable().ContainsKey("c"));
		// Duplicate keys in the list throw ArgumentException when the dictionary is built.
		Assert.Throws<ArgumentException>(() => Make(new Pair("a", 1), new Pair("a", 2)).GetTable());
	}
}
