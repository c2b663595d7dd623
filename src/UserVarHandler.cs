/*
 * Requests and receives the player's user variables under "zg" and "zs" and stores them through
 * UserInfo.Me.SetUserVar. HandleMessage routes replies by field 0, ignores the content of "za",
 * and announces each applied reply as "Network.zg" or "Network.zs".
 */
using UnityEngine;

public class UserVarHandler : XtHandlerBase
{
    #region Send Requests

    public static void RequestUserVars()
    {
        NetworkManager.MakeRequest("zg", new string[] { },
                                     true, false, true);
    }

    public static void SetUserVar(string inDefID, int inValue, bool inBitState = true)
    {
        // The bit state is sent as "1" or "0" after the def id and value.
        NetworkManager.MakeRequest("zs", new[] { inDefID, inValue.ToString(), inBitState ? "1" : "0" },
                                     true, false, true);
    }

    #endregion

    #region Debug

    public static void Debug_ResetUserVarsAndAchievements()
    {
    }
    #endregion

    #region Handle Messages

    public override void HandleMessage(string[] inData)
    {
        switch (inData[0])
        {
            case "zg":
                HandleGet(inData);
                break;
            case "zs":
                HandleSet(inData);
                break;
            case "za":
                HandleAchievements(inData);
                break;
        }
    }

    void HandleGet(string[] inData)
    {
        // A count sits at field 2, then three fields per variable: def id, a skipped id and the
        // value; a count of 2 needs 9 fields.
        int readIndex = 2;
        int count = int.Parse(inData[readIndex++]);
        for (int i = 0; i < count; i++)
        {
            string defID = inData[readIndex++];
            readIndex++; // vUserVarID
            int value = int.Parse(inData[readIndex++]);
            UserInfo.Me.SetUserVar(defID, value, true, true);
        }

        MessageDispatcher.SendMessage("Network.zg");
    }

    void HandleSet(string[] inData)
    {
        int readIndex = 2;
        string defID = inData[readIndex++];
        int value = int.Parse(inData[readIndex++]);

        // The third argument is false here, where HandleGet passes true.
        UserInfo.Me.SetUserVar(defID, value, false, true);

        MessageDispatcher.SendDictionaryMessage("Network.zs", "defID", defID, "value", value);
    }

    void HandleAchievements(string[] inData)
    {
    }
    #endregion
}
