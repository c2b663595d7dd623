using System.Collections.Generic;

/// <summary>
/// Base of the server commands; hands each user id a slot index, the first one seen getting 0.
/// </summary>
public class CmdBase
{
	private static readonly Dictionary<int, int> _indexByUserId = new Dictionary<int, int>();

	public static int GetIndex(int inUserId)
	{
		int index;
		if (!_indexByUserId.TryGetValue(inUserId, out index))
		{
			index = _indexByUserId.Count;
			_indexByUserId[inUserId] = index;
		}
		return index;
	}
}
