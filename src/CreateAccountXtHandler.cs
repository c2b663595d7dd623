/*
 * Builds account-creation requests (a guest account, a full registration and a user name
 * availability check) and publishes the server's replies as dispatcher messages. CreateAccountInfo
 * and RegisterAccountInfo are plain field holders that the caller fills; the request methods
 * flatten them into ordered string arrays for NetworkManager.MakeRequest. Replies come back
 * through HandleMessage, which switches on the command code in element 0 and hands the array to a
 * parser that reads from index 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateAccountInfo
{
    public string avDefID;
    public string avNameDefID1;
    public string avNameDefID2;
    public string avNameDefID3;
}

public class RegisterAccountInfo
{
    public string userName;
    public string email;
    public string password;
    /// <summary>
    /// Birthday parts default to zero and are sent unvalidated; if left unset, they format as
    /// "0/0/0".
    /// </summary>
    public int birthdayMonth = 0;
    public int birthdayDay = 0;
    public int birthdayYear = 0;
    public Gender gender = Gender.Female;

    /// <summary>
    /// Gender is sent as the enum's integer value (Female 0, Male 1, None 2), so reordering the
    /// members changes what the server receives.
    /// </summary>
    public enum Gender
    {
        Female,
        Male,
        None
    }
}

public class CreateAccountXtHandler : XtHandlerBase
{
    private static Dictionary<string, int> requestNameToId;

    public static void RequestCreateGuestAccount(CreateAccountInfo inInfo)
    {
        List<string> infoList = new List<string>();
        // A leading "0" and the client version come before the avatar and name def ids, each in a
        // fixed position.
        infoList.Add("0");
        infoList.Add(GlobalSettingsManager.instance.version);
        infoList.Add(inInfo.avDefID);
        infoList.Add(inInfo.avNameDefID1.ToString());
        infoList.Add(inInfo.avNameDefID2.ToString());
        infoList.Add(inInfo.avNameDefID3.ToString());
        NetworkManager.MakeRequest("lcg", infoList.ToArray(), false, false, false);
    }

    public static void RequestRegisterAccount(RegisterAccountInfo inRegisterInfo)
    {
        // The password is passed through NetworkManager.EncryptPassword first, and only the result
        // goes into the payload.
        string encryptedPassword = NetworkManager.EncryptPassword(inRegisterInfo.password, true);

        List<string> infoList = new List<string>();
        infoList.Add(inRegisterInfo.userName);
        infoList.Add(inRegisterInfo.email);
        infoList.Add(encryptedPassword);
        // The birthday is sent as month/day/year, with each part as its plain integer and no zero
        // padding.
        infoList.Add(string.Format("{0}/{1}/{2}", inRegisterInfo.birthdayMonth, inRegisterInfo.birthdayDay, inRegisterInfo.birthdayYear));
        infoList.Add(((int) inRegisterInfo.gender).ToString());
        NetworkManager.MakeRequest("uar", infoList.ToArray(), true, false, false);
    }

    public static void RequestUserNameAvailableToRegister(string inUserName)
    {
        // A fixed "0" precedes the name.
        NetworkManager.MakeRequest("uua", new string[] { "0", inUserName }, true, false, false);
    }

    public override void HandleMessage(string[] inData)
    {
        switch (inData[0])
        {
            case "lcg":
                HandleCreateGuestAccount(inData);
                break;
            case "uar":
                HandleRegisterAccount(inData);
                break;
            case "uua":
                HandleUserNameAvailable(inData);
                break;
        }
    }

    private static void HandleCreateGuestAccount(string[] inData)
    {
        var status = (CreateGuestAccountStatus)(int.Parse(inData[2]));

        // User name and token sit at indexes 4 and 5 and are read only on Success; index 3 is
        // skipped. Any other status publishes empty strings for both.
        var userName = ((status == CreateGuestAccountStatus.Success) ? inData[4] : string.Empty);
        var token = ((status == CreateGuestAccountStatus.Success) ? inData[5] : string.Empty);

        MessageDispatcher.SendDictionaryMessage(
            "Network.lcg", new object[]
            {
                "status", status,
                "userName", userName,
                "token", token
            }
        );
    }

    private static void HandleRegisterAccount(string[] inData)
    {
        var status = (RegisterAccountStatus)(int.Parse(inData[2]));

        if (status == RegisterAccountStatus.Success)
        {
            var token = inData[3];
            // The guest flag is cleared before dispatch, so listeners already see a registered
            // user. A failure leaves the flag unchanged and sends no token.
            UserInfo.Me.IsGuest = false;

            MessageDispatcher.SendDictionaryMessage(
                "Network.uar", new object[]
                {
                    "status", status,
                    "token", token
                }
            );
        }
        else
        {
            MessageDispatcher.SendDictionaryMessage(
                "Network.uar", new object[]
                {
                    "status", status
                }
            );
        }
    }

    private static void HandleUserNameAvailable(string[] inData)
    {
        int currIndex = 2;

        int available = int.Parse(inData[currIndex++]);
        // Only 1 means available. Any other value is forwarded as the status, together with every
        // non-empty remaining field as a suggestion. Empty fields are skipped, so the suggestion
        // list can be empty.
        if (available != 1)
        {
            List<string> userNameSuggestions = new List<string>();
            for (; currIndex < inData.Length; ++currIndex)
            {
                if (inData[currIndex].Length > 0)
                {
                    userNameSuggestions.Add(inData[currIndex]);
                }
            }
            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.uua", new object[]
            {
				"isUserNameAvailable", false,
                "status", available,
                "userNameSuggestions", userNameSuggestions.ToArray()
            }));
        }
        else
        {
            MessageDispatcher.SendMessage(DictionaryMessage.Create(
                "Network.uua", new object[]
            {
				"isUserNameAvailable", true,
            }));
        }
    }
}
