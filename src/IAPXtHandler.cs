using System;
using UnityEngine;

/// <summary>
/// This class holds all static methods to interact with xt's in-app purchase subsystem.
/// </summary>
public class IAPXtHandler : XtHandlerBase 
{
    //real money
    //----------
	/// <summary>
	/// For verification of the item.  Some of these fields will change
	/// with different requirements.  Let server team know of any changes.
	/// </summary>
	public static void RequestReceiptVerification( string itemId, decimal priceInLocalCurrency, string isoCurrencySymbol, string receipt, bool refreshed = false )
    {
		string priceString = priceInLocalCurrency.ToString();
		string platformInt = ( (int) Application.platform ).ToString();
		// Each chunk leaves room for the fixed fields plus 35 characters of overhead, e.g. 4096 -
		// (10+4+3+1+35) = 4043 receipt characters.
		int bytesPerRequest = MAX_BYTES_PER_MESSAGE - ( itemId.Length + priceString.Length + isoCurrencySymbol.Length + platformInt.Length + 35 );
		// A zero-length receipt gives zero chunks, so nothing is sent.
		int numRequests = (int)Math.Ceiling((double)receipt.Length / bytesPerRequest);
		// Add another requests since we need to add request count and identifier to the front of first request
		if (numRequests > 9)
			bytesPerRequest--;
		// A random 4-character id links the chunks of one receipt; it is shared by all chunks of
		// this call.
		string id = GenerateIdentifier();

        for ( int i = 0; i < numRequests; ++i )
        {
            if ( i == numRequests - 1 )
            {
                NetworkManager.MakeRequest( "yiv", new string[] { numRequests.ToString(), i.ToString(), receipt.Substring( i * bytesPerRequest ), id, itemId, priceString, isoCurrencySymbol, platformInt }, true, false, true );
            }
            else
            {
                NetworkManager.MakeRequest( "yiv", new string[] { numRequests.ToString(), i.ToString(), receipt.Substring( i * bytesPerRequest, bytesPerRequest ), id, itemId, priceString, isoCurrencySymbol, platformInt }, true, false, true );
            }
        }
    }
	
	public static void RequestResetIAPS()
	{
		NetworkManager.MakeRequest("yir", new string[0], true, false, true);
		
		// Local unlock records are cleared without waiting for the server reply.
		UserInfo.Me.PurchasedIAPDefIds.Clear();
		UserInfo.Me.UnlockedAvatarDefIds.Clear();
		UserInfo.Me.UnlockedDenRoomDefIds.Clear();
	}
	
	public static void RequestRestoreTransactions( string inReceipt )
	{
		// Only the count and index go with each chunk here, so 18 characters of overhead are
		// enough.
		int bytesPerRequest = MAX_BYTES_PER_MESSAGE - 18;
		int numRequests = (int)Math.Ceiling((double)inReceipt.Length / bytesPerRequest);
		// Add another requests since we need to add request count and identifier to the front of first request
		if (numRequests > 9)
			bytesPerRequest--;

        for (int i = 0; i < numRequests; ++i)
        {
            if (i == numRequests - 1)
            {
                NetworkManager.MakeRequest("yit", new string[] {numRequests.ToString(), i.ToString(), inReceipt.Substring(i * bytesPerRequest)}, true, false, true);
            }
            else
            {
                NetworkManager.MakeRequest("yit", new string[] {numRequests.ToString(), i.ToString(), inReceipt.Substring(i * bytesPerRequest, bytesPerRequest)}, true, false, true);
            }
        }
    }

//------------------
	private static readonly int MAX_BYTES_PER_MESSAGE = 4096;

    private static string GenerateIdentifier()
    {
        const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        System.Random random = new System.Random();
        char[] stringChars = new char[4];

        for (int i = 0; i < stringChars.Length; i++)
        {
            stringChars[i] = chars[random.Next(chars.Length)];
        }

        return new string(stringChars);
    }
	
    public override void HandleMessage(string[] inData)
    {
        switch(inData[ 0 ])
        {
			case "yiv":
				HandleVerification( inData );
				break;
		}
	}

//-----
	private void HandleVerification( string[] inData )
	{
		bool success = inData[ 2 ] == "1";

		string productId = string.Empty;
		string defId = string.Empty;

		// Product and def IDs are present only when the reply has more than four fields; otherwise
		// empty strings are sent.
		if ( inData.Length > 4 )
		{
			productId = inData[ 3 ];
			defId = inData[ 4 ];
		}

		MessageDispatcher.SendDictionaryMessage( "Network.yiv",
			"success", success,
			"productID", productId,
			"defID", defId );
	}
}
