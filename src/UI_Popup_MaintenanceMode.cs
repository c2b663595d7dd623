/*
 * Counts down from 10 seconds, showing the remaining seconds in a localized message, and closes at
 * zero.
 */
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Popup_MaintenanceMode : UIPopup
{
	private float _localSaveTimer = 0;
	private string _loc;

	public override void MAwake()
	{
		base.MAwake();

		_loc = LocalizationChartData.GetString("20307");

		_localSaveTimer = 10.0f;
		Dbg.LogError("UI_Popup_MaintenanceMode");
	}

	public override void MUpdate()
	{
		base.MUpdate();

		// "f0" rounds, so 9.6 seconds shows as "10".
		_message.text = string.Format(_loc, _localSaveTimer.ToString("f0"));

		if (_localSaveTimer > 0)
		{
			_localSaveTimer -= Time.deltaTime;
		}

		if (_localSaveTimer <= 0)
		{
			Close();
		}
	}
}
