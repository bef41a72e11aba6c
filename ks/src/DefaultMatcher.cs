/*
 * Matches a name (score 1) only when it contains every search word and none of the words written
 * with a leading '-'; otherwise the score is 0. Words are split on spaces, full-width spaces and
 * tabs.
 */
using System;

namespace ks
{
	class DefaultMatcher : IMatcher
	{
		private readonly string[] searchWords;

		private bool ignoreCase;

		public DefaultMatcher(string searchText, bool ignoreCase)
		{
			this.searchWords = searchText.Split(new char[] { ' ', '　', '\t' }, StringSplitOptions.RemoveEmptyEntries);

			this.ignoreCase = ignoreCase;

			if (ignoreCase)
			{
				for (int i = 0; i < this.searchWords.Length; i++)
					this.searchWords[i] = this.searchWords[i].ToLower();
			}
		}

		#region IMatcher メンバ

		public bool IsBoolean
		{
			get
			{
				return true;
			}
		}

		public int GetMatch(string name)
		{
			if (this.ignoreCase && name != null)
				name = name.ToLower();

			if (name == null)
				return 0;

			foreach (string w in this.searchWords)
			{
				// A lone "-" has length 1, so it is treated as an ordinary word to find.
				if (1 < w.Length && w[0] == '-')
				{
					if (name.Contains(w.Substring(1)))
						return 0;
				}
				else
				{
					if (name.Contains(w) == false)
						return 0;
				}
			}

			return 1;
		}

		#endregion
	}
}
