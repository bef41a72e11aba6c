/*
 * Gives a graded fuzzy score of a name against the whole search text, or 0 when that score is
 * below the text's length. For "abc" against "abc" the score is 1+2+2=5 and passes; against "axc"
 * it is 1 and fails.
 */
namespace ks
{
	class VagueMatcher : IMatcher
	{
		const int RATE_M = 3;
		const int RATE_D = 4;
		const int MIN = 4;

		private string searchText;

		private bool ignoreCase;

		public VagueMatcher(string searchText, bool ignoreCase)
		{
			this.searchText = searchText;

			this.ignoreCase = ignoreCase;
			if (ignoreCase)
				this.searchText = this.searchText.ToLower();
		}

		public bool IsBoolean
		{
			get { return false; }
		}

		public int GetMatch(string name)
		{
			if (this.ignoreCase)
				name = name.ToLower();

			int match = Match(name);

			int threshold = this.searchText.Length;
			if (threshold > match)
				return 0;
			return match;
		}

		private int Match(string name)
		{
			return this.Match(name, 0, 0, 0);
		}

		private int Match(string str, int patternIndex, int strIndex, int matchedLength)
		{
			int matchRate = 0;

			while (patternIndex < this.searchText.Length &&
				strIndex < str.Length)
			{
				if (this.searchText[patternIndex] == str[strIndex])
				{
					patternIndex++;
					strIndex++;
					matchedLength++;
					// Each match in an unbroken run scores matchedLength/2+1, so a run gives 1, 2,
					// 2, 3, 3 and so on, and longer runs earn more.
					matchRate += matchedLength <= 1 ? 1 : (matchedLength / 2) + 1;
				}
				else
				{
					matchedLength = 0;

					int nest = 0;

					// On a mismatch, tries skipping ahead in the pattern, then in the name, to
					// each place where the two characters pair up again. It keeps the best
					// recursive score and stops.
					for (int j = patternIndex + 1; j < this.searchText.Length; j++)
					{
						if (this.searchText[j] == str[strIndex])
						{
							int subMatch = Match(str, j, strIndex, 0);
							if (nest < subMatch)
								nest = subMatch;
						}
					}

					for (int j = strIndex + 1; j < str.Length; j++)
					{
						if (this.searchText[patternIndex] == str[j])
						{
							int subMatch = Match(str, patternIndex, j, 0);
							if (nest < subMatch)
								nest = subMatch;
						}
					}

					matchRate += nest;

					break;
				}
			}

			return matchRate;
		}
	}
}
