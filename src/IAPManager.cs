/*
 * Connects the Unibill store to the game's message bus: purchases and restores start through this
 * singleton, and store results are turned into OnIAP dictionary messages. Store event handlers are
 * attached only once an OnLogin message reports success, and the biller is initialised then if it
 * is not already. A lost server connection detaches those handlers and listens for the login
 * again. A completed purchase goes to IAPXtHandler for receipt verification, and Network.yiv
 * replies record the bought def id on the current user before OnIAP is sent. Failures are mapped
 * to IAPFailureReason values and reported through the same OnIAP message.
 */
using Unibill;
using UnityEngine;

//** Simply a convenience to access unibill from anywhere, because the API is awful.
public class IAPManager : SingletonManagerBase<IAPManager>
{
	public override void MStart()
	{
		base.MStart();
		// Only the login listener is registered at start. The store events and the Network.yiv and
		// connection-lost listeners are added by OnLogin after a successful login.
		MessageDispatcher.AddListener("OnLogin", OnLogin);
	}

    public override void MOnDestroy()
    {
        base.MOnDestroy();

        // Removing a delegate that was never added is a no-op for C# events, so this teardown
        // works whether or not a login ever succeeded.
        Unibiller.onPurchaseCompleteEvent -= OnPurchaseComplete;
		Unibiller.onPurchaseFailed -= OnPurchaseFailed;
		Unibiller.onPurchaseRefunded -= OnPurchaseRefunded;
		Unibiller.onPurchaseDeferred -= OnPurchaseDeffered;
        Unibiller.onTransactionsRestored -= OnTransactionsRestored;

		MessageDispatcher.RemoveListener("OnLogin", OnLogin);
		MessageDispatcher.RemoveListener("Network.yiv", OnVerificationComplete);
	}

	/// <summary>
	/// The outcome arrives later through the Unibiller events, and until a successful login has
	/// wired them in OnLogin, no handler in this class reports it.
	/// </summary>
	public void Purchase(PurchasableItem inItem)
	{
		Unibiller.initiatePurchase(inItem);
	}

	/// <summary>
	/// The result reaches OnTransactionsRestored, which does nothing with it.
	/// </summary>
	public void RestoreTransactions()
	{
	    Unibiller.restoreTransactions();
	}

	private void OnLogin(IMessage inMsg)
	{
		DictionaryMessage dm = (DictionaryMessage) inMsg;

		// The value is unboxed to int before the enum cast, because a boxed int can only be
		// unboxed as int and not directly as LoginStatus.
		LoginStatus status = (LoginStatus) (int) dm["status"];

		if (status == LoginStatus.Success)
		{
			// The login listener removes itself, so later OnLogin messages are ignored until
			// OnSFSDisconnect adds it back.
			MessageDispatcher.RemoveListener("OnLogin", OnLogin);
			// Each listener is removed before it is added again, the same pattern used for the
			// store events below.
			MessageDispatcher.RemoveListener("Network.yiv", OnVerificationComplete);
			MessageDispatcher.RemoveListener("Network.OnSfsConnectionLost", OnSFSDisconnect);
			MessageDispatcher.AddListener("Network.yiv", OnVerificationComplete);
			MessageDispatcher.AddListener("Network.OnSfsConnectionLost", OnSFSDisconnect);
			// Running -= before += leaves each handler attached once even when this branch runs
			// again after a reconnect. With += alone, a second login would deliver every store
			// event twice.
			Unibiller.onPurchaseCompleteEvent -= OnPurchaseComplete;
			Unibiller.onPurchaseFailed -= OnPurchaseFailed;
			Unibiller.onPurchaseRefunded -= OnPurchaseRefunded;
			Unibiller.onPurchaseDeferred -= OnPurchaseDeffered;
			Unibiller.onTransactionsRestored -= OnTransactionsRestored;
			Unibiller.onPurchaseCompleteEvent += OnPurchaseComplete;
			Unibiller.onPurchaseFailed += OnPurchaseFailed;
			Unibiller.onPurchaseRefunded += OnPurchaseRefunded;
			Unibiller.onPurchaseDeferred += OnPurchaseDeffered;
			Unibiller.onTransactionsRestored += OnTransactionsRestored;

			// Initialise runs only while the biller is not yet initialised, so a login after a
			// reconnect skips both calls and keeps using the existing biller.
			if (!Unibiller.Initialised)
			{
			    Unibiller.Initialise();
			    Unibiller.clearTransactions();
			}
		}
	}

    private void OnSFSDisconnect(IMessage inMsg)
    {
        // The store handlers are detached so store results are not acted on until the next
        // successful login. The Network.yiv and connection-lost listeners stay registered, and
        // OnLogin's remove-then-add keeps them single.
        Unibiller.onPurchaseCompleteEvent -= OnPurchaseComplete;
        Unibiller.onPurchaseFailed -= OnPurchaseFailed;
        Unibiller.onPurchaseRefunded -= OnPurchaseRefunded;
        Unibiller.onPurchaseDeferred -= OnPurchaseDeffered;
        Unibiller.onTransactionsRestored -= OnTransactionsRestored;

	    // OnLogin is listened for again here, so the next successful login re-wires the store events.
	    MessageDispatcher.AddListener("OnLogin", OnLogin);
	    Unibiller.clearTransactions();
	}

    private void OnPurchaseComplete(PurchaseEvent inPurchaseEvent)
    {
        // This passes the LocalId, local price, ISO currency symbol and raw receipt to
        // IAPXtHandler. No OnIAP is sent here, so in this class a successful purchase reaches
        // listeners only through OnVerificationComplete.
        IAPXtHandler.RequestReceiptVerification(inPurchaseEvent.PurchasedItem.LocalId, inPurchaseEvent.PurchasedItem.priceInLocalCurrency, inPurchaseEvent.PurchasedItem.isoCurrencySymbol, inPurchaseEvent.Receipt, false);
    }

	private void OnPurchaseFailed(PurchaseFailedEvent inPurchaseFailedEvent)
	{
		// The reason starts as UNKNOWN, so any reason that no case below matches is reported that
		// way. Each matched reason maps to the IAPFailureReason of the same name, for example
		// USER_CANCELLED to USER_CANCELLED.
		IAPFailureReason reason = IAPFailureReason.UNKNOWN;
		switch (inPurchaseFailedEvent.Reason)
		{
			case PurchaseFailureReason.BILLER_NOT_READY:
				reason = IAPFailureReason.BILLER_NOT_READY;
				break;

			case PurchaseFailureReason.BILLING_UNAVAILABLE:
				reason = IAPFailureReason.BILLING_UNAVAILABLE;
				break;

			case PurchaseFailureReason.CANNOT_REPURCHASE_NON_CONSUMABLE:
				reason = IAPFailureReason.CANNOT_REPURCHASE_NON_CONSUMABLE;
				break;

			case PurchaseFailureReason.ITEM_UNAVAILABLE:
				reason = IAPFailureReason.ITEM_UNAVAILABLE;
				break;

			case PurchaseFailureReason.SIGNATURE_INVALID:
				reason = IAPFailureReason.SIGNATURE_INVALID;
				break;

			case PurchaseFailureReason.USER_CANCELLED:
				reason = IAPFailureReason.USER_CANCELLED;
				break;

			case PurchaseFailureReason.PAYMENT_DECLINED:
				reason = IAPFailureReason.PAYMENT_DECLINED;
				break;
		}

		// Failure messages carry the item's Id rather than the LocalId used for verification,
		// along with Unibill's message text, and success is always false here.
		MessageDispatcher.SendDictionaryMessage("OnIAP", "success", false, "productID", inPurchaseFailedEvent.PurchasedItem.Id, "reason", reason, "message", inPurchaseFailedEvent.Message);
	}

    /// <summary>
    /// These three handlers are added and removed together with the others but ignore their events,
    /// so refunds, deferrals and restores produce no OnIAP message.
    /// </summary>
    private void OnPurchaseRefunded(PurchasableItem inPurchasableItem){}
    private void OnPurchaseDeffered(PurchasableItem inPurchasableItem){}
    private void OnTransactionsRestored(bool inSuccess){}

	public void OnVerificationComplete(IMessage inMsg)
	{
		// Each value is cast directly, so the message must carry success as a bool and productID
		// and defID as strings.
		DictionaryMessage dm = (DictionaryMessage) inMsg;

		bool success = (bool) dm["success"];
		string productID = (string) dm["productID"];
		string defID = (string) dm["defID"];
        // Only a verified purchase is recorded on UserInfo.Me, and it is recorded before listeners
        // are told.
        if (success)
        {
            // success, add it to the user's purchased list
            UserInfo.Me.PurchasedIAPDefIds.Add(defID);
        }

		// OnIAP is sent for both outcomes with reason SERVER_VERIFICATION, so receivers must check
		// success first, since a successful message carries that reason too.
		MessageDispatcher.SendDictionaryMessage("OnIAP", "success", success, "productID", productID, "defID", defID, "reason", IAPFailureReason.SERVER_VERIFICATION);
	}

	public const string EXAMPLE_RECEIPT = @"MIIVYQYJKoZIhvcNAQcCoIIVUjCCFU4CAQExCzAJBgUrDgMCGgUAMIIFEgYJKoZIhvcNAQcBoIIFAwSCBP8xggT7MAoCAQgCAQEEAhYAMAoCARQCAQEEAgwAMAsCAQECAQEEAwIBADALAgELAgEBBAMCAQAwCwIBDgIBAQQDAgFeMAsCAQ8CAQEEAwIBADALAgEQAgEBBAMCAQAwCwIBGQIBAQQDAgEDMAwCAQoCAQEEBBYCNCswDQIBAwIBAQQFDAMxLjAwDQIBDQIBAQQFAgMBOOcwDQIBEwIBAQQFDAMxLjAwDgIBCQIBAQQGAgRQMjMxMBgCAQQCAQIEEMkMHaaDDpH8E1ixNuz4CdUwGwIBAAIBAQQTDBFQcm9kdWN0aW9uU2FuZGJveDAcAgEFAgEBBBS2ELZXSjb8zXiAeFlBkcuk3mpLzTAeAgEMAgEBBBYWFDIwMTUtMDUtMjZUMjA6MjE6MDJaMB4CARICAQEEFhYUMjAxMy0wOC0wMVQwNzowMDowMFowHwIBAgIBAQQXDBVjb20uU21hcnRib21iLkFKV29ybGQwVgIBBgIBAQROEdc11q7eZvPpLJpJNpPg1bDlr0cxJGHgF3D2YmJ65dQ2BtJPDxnC8i3WvJU8eBPkvkZIUxcFETWh35vupOuVslsAqKcL+i9GO+DPN7bNMF8CAQcCAQEEV9RSGYVQaHpTUYfKWzOJmcDQNp0jCREQuGRgaeFjYghUTWF0E9Pvya+l6DSzROjTiiaA0kkw5ad/6JJ10nJhgATYOvqTraEN7cuqTVQFSBwQtUTPxSG2uDCCAWgCARECAQEEggFeMYIBWjALAgIGrAIBAQQCFgAwCwICBq0CAQEEAgwAMAsCAgawAgEBBAIWADALAgIGsgIBAQQCDAAwCwICBrMCAQEEAgwAMAsCAga0AgEBBAIMADALAgIGtQIBAQQCDAAwCwICBrYCAQEEAgwAMAwCAgalAgEBBAMCAQEwDAICBqsCAQEEAwIBATAMAgIGrgIBAQQDAgEAMAwCAgavAgEBBAMCAQAwDAICBrECAQEEAwIBADAbAgIGpwIBAQQSDBAxMDAwMDAwMTU2NzUxMzUxMBsCAgapAgEBBBIMEDEwMDAwMDAxNTY3NTEzNTEwHwICBqgCAQEEFhYUMjAxNS0wNS0yNlQyMDoyMDo1N1owHwICBqoCAQEEFhYUMjAxNS0wNS0yNlQyMDoyMDo1N1owLgICBqYCAQEEJQwjY29tLndpbGR3b3Jrcy5hanB3LnRlc3QuY29uc3VtYWJsZTEwggFrAgERAgEBBIIBYTGCAV0wCwICBqwCAQEEAhYAMAsCAgatAgEBBAIMADALAgIGsAIBAQQCFgAwCwICBrICAQEEAgwAMAsCAgazAgEBBAIMADALAgIGtAIBAQQCDAAwCwICBrUCAQEEAgwAMAsCAga2AgEBBAIMADAMAgIGpQIBAQQDAgEBMAwCAgarAgEBBAMCAQAwDAICBq4CAQEEAwIBADAMAgIGrwIBAQQDAgEAMAwCAgaxAgEBBAMCAQAwGwICBqcCAQEEEgwQMTAwMDAwMDE1Njc0NzA2NTAbAgIGqQIBAQQSDBAxMDAwMDAwMTU2NzQ3MDY1MB8CAgaoAgEBBBYWFDIwMTUtMDUtMjZUMTk6MDc6MTJaMB8CAgaqAgEBBBYWFDIwMTUtMDUtMjZUMTk6MDc6MTJaMDECAgamAgEBBCgMJmNvbS53aWxkd29ya3MuYWpwdy50ZXN0Lm1vbmtleV9idW5kbGUxoIIOVTCCBWswggRToAMCAQICCBhZQyFydJz8MA0GCSqGSIb3DQEBBQUAMIGWMQswCQYDVQQGEwJVUzETMBEGA1UECgwKQXBwbGUgSW5jLjEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxRDBCBgNVBAMMO0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MB4XDTEwMTExMTIxNTgwMVoXDTE1MTExMTIxNTgwMVoweDEmMCQGA1UEAwwdTWFjIEFwcCBTdG9yZSBSZWNlaXB0IFNpZ25pbmcxLDAqBgNVBAsMI0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zMRMwEQYDVQQKDApBcHBsZSBJbmMuMQswCQYDVQQGEwJVUzCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBALaTwrcPJF7t0jRI6IUF4zOUZlvoJze/e0NJ6/nJF5czczJJSshvaCkUuJSm9GVLO0fX0SxmS7iY2bz1ElHL5i+p9LOfHOgo/FLAgaLLVmKAWqKRrk5Aw30oLtfT7U3ZrYr78mdI7Ot5vQJtBFkY/4w3n4o38WL/u6IDUIcK1ZLghhFeI0b14SVjK6JqjLIQt5EjTZo/g0DyZAla942uVlzU9bRuAxsEXSwbrwCZF9el+0mRzuKhETFeGQHA2s5Qg17I60k7SRoq6uCfv9JGSZzYq6GDYWwPwfyzrZl1Kvwjm+8iCOt7WRQRn3M0Lea5OaY79+Y+7Mqm+6uvJt+PiIECAwEAAaOCAdgwggHUMAwGA1UdEwEB/wQCMAAwHwYDVR0jBBgwFoAUiCcXCam2GGCL7Ou69kdZxVJUo7cwTQYDVR0fBEYwRDBCoECgPoY8aHR0cDovL2RldmVsb3Blci5hcHBsZS5jb20vY2VydGlmaWNhdGlvbmF1dGhvcml0eS93d2RyY2EuY3JsMA4GA1UdDwEB/wQEAwIHgDAdBgNVHQ4EFgQUdXYkomtiDJc0ofpOXggMIr9z774wggERBgNVHSAEggEIMIIBBDCCAQAGCiqGSIb3Y2QFBgEwgfEwgcMGCCsGAQUFBwICMIG2DIGzUmVsaWFuY2Ugb24gdGhpcyBjZXJ0aWZpY2F0ZSBieSBhbnkgcGFydHkgYXNzdW1lcyBhY2NlcHRhbmNlIG9mIHRoZSB0aGVuIGFwcGxpY2FibGUgc3RhbmRhcmQgdGVybXMgYW5kIGNvbmRpdGlvbnMgb2YgdXNlLCBjZXJ0aWZpY2F0ZSBwb2xpY3kgYW5kIGNlcnRpZmljYXRpb24gcHJhY3RpY2Ugc3RhdGVtZW50cy4wKQYIKwYBBQUHAgEWHWh0dHA6Ly93d3cuYXBwbGUuY29tL2FwcGxlY2EvMBAGCiqGSIb3Y2QGCwEEAgUAMA0GCSqGSIb3DQEBBQUAA4IBAQCgO/GHvGm0t4N8GfSfxAJk3wLJjjFzyxw+3CYHi/2e8+2+Q9aNYS3k8NwWcwHWNKNpGXcUv7lYx1LJhgB/bGyAl6mZheh485oSp344OGTzBMtf8vZB+wclywIhcfNEP9Die2H3QuOrv3ds3SxQnICExaVvWFl6RjFBaLsTNUVCpIz6EdVLFvIyNd4fvNKZXcjmAjJZkOiNyznfIdrDdvt6NhoWGphMhRvmK0UtL1kaLcaa1maSo9I2UlCAIE0zyLKa1lNisWBS8PX3fRBQ5BK/vXG+tIDHbcRvWzk10ee33oEgJ444XIKHOnNgxNbxHKCpZkR+zgwomyN/rOzmoDvdMIIEIzCCAwugAwIBAgIBGTANBgkqhkiG9w0BAQUFADBiMQswCQYDVQQGEwJVUzETMBEGA1UEChMKQXBwbGUgSW5jLjEmMCQGA1UECxMdQXBwbGUgQ2VydGlmaWNhdGlvbiBBdXRob3JpdHkxFjAUBgNVBAMTDUFwcGxlIFJvb3QgQ0EwHhcNMDgwMjE0MTg1NjM1WhcNMTYwMjE0MTg1NjM1WjCBljELMAkGA1UEBhMCVVMxEzARBgNVBAoMCkFwcGxlIEluYy4xLDAqBgNVBAsMI0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zMUQwQgYDVQQDDDtBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9ucyBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAMo4VKbLVqrIJDlI6Yzu7F+4fyaRvDRTes58Y4Bhd2RepQcjtjn+UC0VVlhwLX7EbsFKhT4v8N6EGqFXya97GP9q+hUSSRUIGayq2yoy7ZZjaFIVPYyK7L9rGJXgA6wBfZcFZ84OhZU3au0Jtq5nzVFkn8Zc0bxXbmc1gHY2pIeBbjiP2CsVTnsl2Fq/ToPBjdKT1RpxtWCcnTNOVfkSWAyGuBYNweV3RY1QSLorLeSUheHoxJ3GaKWwo/xnfnC6AllLd0KRObn1zeFM78A7SIym5SFd/Wpqu6cWNWDS5q3zRinJ6MOL6XnAamFnFbLw/eVovGJfbs+Z3e8bY/6SZasCAwEAAaOBrjCBqzAOBgNVHQ8BAf8EBAMCAYYwDwYDVR0TAQH/BAUwAwEB/zAdBgNVHQ4EFgQUiCcXCam2GGCL7Ou69kdZxVJUo7cwHwYDVR0jBBgwFoAUK9BpR5R2Cf70a40uQKb3R01/CF4wNgYDVR0fBC8wLTAroCmgJ4YlaHR0cDovL3d3dy5hcHBsZS5jb20vYXBwbGVjYS9yb290LmNybDAQBgoqhkiG92NkBgIBBAIFADANBgkqhkiG9w0BAQUFAAOCAQEA2jIAlsVUlNM7gjdmfS5o1cPGuMsmjEiQzxMkakaOY9Tw0BMG3djEwTcV8jMTOSYtzi5VQOMLA6/6EsLnDSG41YDPrCgvzi2zTq+GGQTG6VDdTClHECP8bLsbmGtIieFbnd5G2zWFNe8+0OJYSzj07XVaH1xwHVY5EuXhDRHkiSUGvdW0FY5e0FmXkOlLgeLfGK9EdB4ZoDpHzJEdOusjWv6lLZf3e7vWh0ZChetSPSayY6i0scqP9Mzis8hH4L+aWYP62phTKoL1fGUuldkzXfXtZcwxN8VaBOhr4eeIA0p1npsoy0pAiGVDdd3LOiUjxZ5X+C7O0qmSXnMuLyV1FTCCBLswggOjoAMCAQICAQIwDQYJKoZIhvcNAQEFBQAwYjELMAkGA1UEBhMCVVMxEzARBgNVBAoTCkFwcGxlIEluYy4xJjAkBgNVBAsTHUFwcGxlIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MRYwFAYDVQQDEw1BcHBsZSBSb290IENBMB4XDTA2MDQyNTIxNDAzNloXDTM1MDIwOTIxNDAzNlowYjELMAkGA1UEBhMCVVMxEzARBgNVBAoTCkFwcGxlIEluYy4xJjAkBgNVBAsTHUFwcGxlIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MRYwFAYDVQQDEw1BcHBsZSBSb290IENBMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA5JGpCR+R2x5HUOsF7V55hC3rNqJXTFXsixmJ3vlLbPUHqyIwAugYPvhQCdN/QaiY+dHKZpwkaxHQo7vkGyrDH5WeegykR4tb1BY3M8vED03OFGnRyRly9V0O1X9fm/IlA7pVj01dDfFkNSMVSxVZHbOU9/acns9QusFYUGePCLQg98usLCBvcLY/ATCMt0PPD5098ytJKBrI/s61uQ7ZXhzWyz21Oq30Dw4AkguxIRYudNU8DdtiFqujcZJHU1XBry9Bs/j743DN5qNMRX4fTGtQlkGJxHRiCxCDQYczioGxMFjsWgQyjGizjx3eZXP/Z15lvEnYdp8zFGWhd5TJLQIDAQABo4IBejCCAXYwDgYDVR0PAQH/BAQDAgEGMA8GA1UdEwEB/wQFMAMBAf8wHQYDVR0OBBYEFCvQaUeUdgn+9GuNLkCm90dNfwheMB8GA1UdIwQYMBaAFCvQaUeUdgn+9GuNLkCm90dNfwheMIIBEQYDVR0gBIIBCDCCAQQwggEABgkqhkiG92NkBQEwgfIwKgYIKwYBBQUHAgEWHmh0dHBzOi8vd3d3LmFwcGxlLmNvbS9hcHBsZWNhLzCBwwYIKwYBBQUHAgIwgbYagbNSZWxpYW5jZSBvbiB0aGlzIGNlcnRpZmljYXRlIGJ5IGFueSBwYXJ0eSBhc3N1bWVzIGFjY2VwdGFuY2Ugb2YgdGhlIHRoZW4gYXBwbGljYWJsZSBzdGFuZGFyZCB0ZXJtcyBhbmQgY29uZGl0aW9ucyBvZiB1c2UsIGNlcnRpZmljYXRlIHBvbGljeSBhbmQgY2VydGlmaWNhdGlvbiBwcmFjdGljZSBzdGF0ZW1lbnRzLjANBgkqhkiG9w0BAQUFAAOCAQEAXDaZTC14t+2Mm9zzd5vydtJ3ME/BH4WDhRuZPUc38qmbQI4s1LGQEti+9HOb7tJkD8t5TzTYoj75eP9ryAfsfTmDi1Mg0zjEsb+aTwpr/yv8WacFCXwXQFYRHnTTt4sjO0ej1W8k4uvRt3DfD0XhJ8rxbXjt57UXF6jcfiI1yiXV2Q/Wa9SiJCMR96Gsj3OBYMYbWwkvkrL4REjwYDieFfU9JmcgijNq9w2Cz97roy/5U2pbZMBjM3f3OgcsVuvaDyEO2rpzGU+12TZ/wYdV2aeZuTJC+9jVcZ5+oVK3G72TQiQSKscPHbZNnF5jyEuAF1CqitXa5PzQCQc3sHV1ITGCAcswggHHAgEBMIGjMIGWMQswCQYDVQQGEwJVUzETMBEGA1UECgwKQXBwbGUgSW5jLjEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxRDBCBgNVBAMMO0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zIENlcnRpZmljYXRpb24gQXV0aG9yaXR5AggYWUMhcnSc/DAJBgUrDgMCGgUAMA0GCSqGSIb3DQEBAQUABIIBAJK5auJ2RinkYeG/RHlpx/ZQHhrdGJuMMun96307b1YHUrkSsDlMAAzxwaMaA3PtGCxFnx/2b6cJi6CxDZcTIkLVaDDCqLK2BA8hjlTxug/5DITr4Mji1LteLw7mVTwt/fMuHUShmA2Wx5hpWMYEhbmLu8Md5ZwzJ6IZbQ7YC+u8U4OGYPhsoHRHlxvu/GnOXQCcUGPcKBCxf5lJ7b0eqg9cqXj6Cofywidcxd10PNywDHJYSoolk981iH0ss2ai5b5h3cj8eeOaJUGX/4aGR3dRxyN3YQJV2QQ5LKpLjKC56ORD4y3W76nrSBaAa+zQaLIDCRV/J7FjJQPgIBJADlQ=";
	public const string ANDROID_EXAMPLE = "{\"json\":\"{\\\"orderId\\\":\\\"GPA.1395-6499-1506-74223\\\",\\\"packageName\\\":\\\"com.MelvaLor.FensaRioPlayWild\\\",\\\"productId\\\":\\\"com.melvalor.ajpw.gems.gems10000\\\",\\\"purchaseTime\\\":1447872644551,\\\"purchaseState\\\":0,\\\"purchaseToken\\\":\\\"ojemeoapnpofphfggdphmdal.AO-J1OxNQLY_KZQTT6CREW4tdiKdW_Lx_JqhazlH72gBaJ6QN9TjxiMrRYbqD_MS7BMDE0n-E_DzF4WunG1J36x0Q59p3faFjwjyjAX1prYnn25yho__qMsQAiuzxB5h3OF_V8Bx5bUEAoZ8CpnBZxGZ1Vey6DfAG53t7KGoYn-gsDU93p3AoGQ\\\"}\",\"signature\":\"eumh2NIKkTMIWwTbrkS8AQ2mTwldrtWrcVP2HKAxYop38txP9nVQ3WYHXeNUUeJS1OatMG4mWUdUdV4HtHWypLiyHrQqjtLJz3sr+PA2kPMBr7kXslWHdHy\\/\\/FlfHiK9EAMrqszWduZfWsEviff9ZW9oNmyWRGKuAqYul2hdzS2XuJP\\/MRRZAym3zy9awcijdSfdMJSqah50s9nWwhJY8TD9\\/PetitI\\/h+AQ7VNYDp8nbU6lm1NOAmlaCg3MpBHZxOfA1ZbZsBT01A7g+lSGa1tlglserKdXK4uVn74ZjBiYmZYfdsrWoYihSLMj+be\\/9kHAi0WcIi67SCJC6\\/qqZw==\",\"developerPayload\":\"\"}";
}
