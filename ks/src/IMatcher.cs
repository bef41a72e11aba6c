/*
 * Scores a name; IsBoolean tells whether GetMatch gives only 0 or 1.
 */
namespace ks
{
	interface IMatcher
	{
		bool IsBoolean { get; }
		int GetMatch(string name);
	}
}
