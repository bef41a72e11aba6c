/*
 * Copies a list shallowly; the elements are shared with the original.
 */
using System.Collections.Generic;

namespace Toolkit
{
	public static class Utility
	{
		// リストの複製を作る
		public static List<T> Clone<T>(List<T> list)
		{
			return new List<T>(list);
		}
	}
}
