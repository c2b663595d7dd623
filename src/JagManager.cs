/*
 * Keeps the current user's jags keyed by message id, changed only by dispatcher messages.
 * Network.el replaces the whole set and announces OnJagList, Network.ep adds one pushed jag,
 * Network.er marks one read, Network.eu replaces its text and Network.ed removes a batch. A lost
 * connection empties the store and resets JagXtHandler.HasRequestedJagList to false.
 */
using System.Collections.Generic;

public class JagManager : SingletonManagerBase<JagManager>
{
	private Dictionary<int, JagInfo> _jagsByID = new Dictionary<int, JagInfo>();

	/// <summary>
	/// This is a live view of the dictionary values, so it reflects later adds and removes, and
	/// changing the dictionary while it is being enumerated throws.
	/// </summary>
	public ICollection<JagInfo> JagList { get { return _jagsByID.Values; } }

	public JagInfo GetJagByID(int inID)
	{
		JagInfo jag;
		// TryGetValue leaves jag null for an unknown id, so callers get null rather than an
		// exception.
		_jagsByID.TryGetValue(inID, out jag);
		return jag;
	}

	public override void MStart()
	{
		base.MStart();

		MessageDispatcher.AddListener("Network.el", OnJagList);
		MessageDispatcher.AddListener("Network.er", OnJagRead);
		MessageDispatcher.AddListener("Network.ed", OnJagDelete);
		MessageDispatcher.AddListener("Network.es", OnJagSend);
		MessageDispatcher.AddListener("Network.ep", OnJagPush);
		MessageDispatcher.AddListener("Network.eu", OnJagUpdate);

		MessageDispatcher.AddListener("Network.OnSfsConnectionLost", OnConnectionLost);
	}
	
	private void OnConnectionLost(IMessage inMsg)
	{
	    _jagsByID.Clear();
	    JagXtHandler.HasRequestedJagList = false;
	}

	private void OnJagList(IMessage inMsg)
	{
		DictionaryMessage dm = (DictionaryMessage) inMsg;

		JagInfo[] jags = (JagInfo[]) dm["jags"];

		// The list is a full replacement: jags missing from it are dropped, and a MessageID
		// repeated within one list makes Add throw.
		_jagsByID.Clear();

		for (int i = 0; i < jags.Length; i++)
		{
			_jagsByID.Add(jags[i].MessageID, jags[i]);
		}

		MessageDispatcher.SendDictionaryMessage("OnJagList");
	}

	private void OnJagRead(IMessage inMsg)
	{
		DictionaryMessage dm = (DictionaryMessage) inMsg;

		bool success = (bool) dm["success"];

		if (success)
		{
			JagInfo jag = GetJagByID((int) dm["id"]);

			jag.IsRead = true;
		}
	}

	private void OnJagDelete(IMessage inMsg)
	{
		DictionaryMessage dm = (DictionaryMessage) inMsg;

		bool success = (bool) dm["success"];
		int[] jags = (int[]) dm["jags"];

		// Ids are removed only on success, and ids not present are skipped by Remove. On failure a
		// localized popup is queued instead.
		if (success)
		{
			for (int i = 0; i < jags.Length; i++)
			{
				_jagsByID.Remove(jags[i]);
			}
		}
		else
		{
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("2672"));
		}
	}

	private void OnJagSend(IMessage inMsg)
	{
		DictionaryMessage dm = (DictionaryMessage) inMsg;

		bool success = (bool) dm["success"];

		// The compose window is closed whatever the result. Its Username is still read for the
		// confirmation text, with an empty string when no window is open.
		UI_Window_Mail_Compose cmp = WindowManager.GetWindow("UI_Window_Mail_Compose") as UI_Window_Mail_Compose;

		if (cmp)
		{
			cmp.Loading(false);
			cmp.Close();
		}

		if (success)
		{
			WindowManager.QueuePopupSendAnim(string.Format(LocalizationChartData.GetString("18669"), cmp ? cmp.Username : string.Empty), null, null, null, null, "jag");
		}
	}

	private void OnJagPush(IMessage inMsg)
	{
		DictionaryMessage dm = (DictionaryMessage) inMsg;

		JagInfo info = (JagInfo) dm["jags"];

		// Add needs the pushed MessageID to be new, because an id already stored makes it throw
		// instead of replacing the entry.
		_jagsByID.Add(info.MessageID, info);
	}

	private void OnJagUpdate(IMessage inMsg)
	{
		DictionaryMessage dm = (DictionaryMessage) inMsg;

		int mid = (int) dm["id"];
		string message = (string) dm["message"];

		JagInfo jag = null;

		// An update for an unknown id is ignored. The new text is stored converted by BubbleChat, as
		// in the JagInfo constructor, but without its language check.
		_jagsByID.TryGetValue(mid, out jag);

		if (jag != null)
		{
			jag.MessageText = BubbleChat.GetJagStringFromString(message);
		}
	}
}
