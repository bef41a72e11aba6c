/*
 * Checks the two name matchers directly. The keyword matcher returns 1 or 0, and the fuzzy matcher
 * returns a score that is zeroed when it falls below the pattern length.
 */
using ks;
using Xunit;

namespace tests
{
	public class MatcherTests
	{
		[Fact]
		public void DefaultMatcherNeedsEveryWordAndNoMinusWord()
		{
			Assert.Equal(1, new DefaultMatcher("foo bar", false).GetMatch("barfoo"));
			Assert.Equal(0, new DefaultMatcher("foo bar", false).GetMatch("foo"));
			Assert.Equal(0, new DefaultMatcher("foo -bar", false).GetMatch("foobar"));
			Assert.Equal(1, new DefaultMatcher("foo -bar", false).GetMatch("foobaz"));
			// A lone - is treated as a word to find, not as an empty minus word.
			Assert.Equal(0, new DefaultMatcher("foo -", false).GetMatch("foo"));
			Assert.Equal(1, new DefaultMatcher("foo -", false).GetMatch("foo-x"));
			// Words may be split by a full-width space and by runs of tabs.
			Assert.Equal(1, new DefaultMatcher("foo　bar\t\tbaz", false).GetMatch("bazbarfoo"));
			Assert.Equal(1, new DefaultMatcher("FOO", true).GetMatch("xFoo"));
			Assert.Equal(0, new DefaultMatcher("FOO", false).GetMatch("xFoo"));
			Assert.Equal(1, new DefaultMatcher("", false).GetMatch("any"));
			// An empty pattern matches any name, but not null.
			Assert.Equal(0, new DefaultMatcher("", false).GetMatch(null));
			Assert.True(new DefaultMatcher("", false).IsBoolean);
		}

		[Fact]
		public void VagueMatcherScoresRunsAndDropsScoresBelowThePatternLength()
		{
			Assert.Equal(5, new VagueMatcher("abc", false).GetMatch("abc"));
			Assert.Equal(8, new VagueMatcher("abcd", false).GetMatch("xabcdx"));
			// Scattered letters score 3, the pattern length, while the contiguous run above scores
			// 5.
			Assert.Equal(3, new VagueMatcher("abc", false).GetMatch("axbxc"));
			Assert.Equal(3, new VagueMatcher("abc", false).GetMatch("abx"));
			Assert.Equal(0, new VagueMatcher("abcd", false).GetMatch("abxx"));
			Assert.Equal(5, new VagueMatcher("ABC", true).GetMatch("aBc"));
			Assert.Equal(0, new VagueMatcher("ABC", false).GetMatch("abc"));
			Assert.False(new VagueMatcher("abc", false).IsBoolean);
		}
	}
}
