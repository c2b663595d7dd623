// Plain stand-in for the maker's chart data service: keeps the queued changes and gives them back on write,
// stores nothing remotely.
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Queues chart changes from the editing tools and writes them in one batch; needs a Fabrika sign-in.
/// </summary>
public static class SBDataServer
{
	private static readonly List<KeyValuePair<string, SBPROP>> _queue = new List<KeyValuePair<string, SBPROP>>();

	public static void QueueChange(int inProjectId, string inSheet, SBPROP inProp)
	{
		_queue.Add(new KeyValuePair<string, SBPROP>(inProjectId + "/" + inSheet, inProp));
	}

	public static void WriteQueue(string inComment, Action<WyrmTale.JSON> inCallback)
	{
		if (string.IsNullOrEmpty(Fabrika.authToken))
		{
			Dbg.LogError("SBDataServer.WriteQueue: not signed in to Fabrika, " + _queue.Count + " changes kept");
			return;
		}

		StringBuilder sb = new StringBuilder("[");
		for (int i = 0; i < _queue.Count; i++)
			sb.Append(i > 0 ? "," : string.Empty).Append("{\"sheet\":\"").Append(_queue[i].Key).Append("\",\"change\":").Append(_queue[i].Value.toJson()).Append("}");
		sb.Append("]");
		_queue.Clear();

		Dbg.Log("SBDataServer.WriteQueue: " + inComment + " " + sb);
		WyrmTale.JSON result = new WyrmTale.JSON();
		result["comment"] = inComment;
		result["changes"] = sb.ToString();
		if (inCallback != null)
			inCallback(result);
	}
}
