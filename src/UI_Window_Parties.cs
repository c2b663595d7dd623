/*
 * Shows one button per party in a grid. Opening the window, or calling UpdateButtons, destroys the
 * existing buttons and asks PartyManager to refresh its parties. It then creates a button for each
 * party, named by its list index, and asks the grid to reposition. Disabling the window destroys
 * the buttons again.
 */
using UnityEngine;

using FENSANOR.NGUI;

public class UI_Window_Parties : UIWindow 
{
	public UIGrid partyButtonParent;
	public UI_Btn_Party prefabPartyButtonTemp;

	protected override void OnOpen()
	{
		base.OnOpen();

		UpdateButtons();
		UI_HUD.instance.Loading(false);
	}

    public void UpdateButtons()
	{
		for (int i = 0; i < partyButtonParent.transform.childCount; i++)
		{
			Transform t = partyButtonParent.transform.GetChild(i);
			Destroy(t.gameObject);
		}

		// With no PartyManager the old buttons are still removed, leaving the grid empty.
		if (PartyManager.instance == null)
			return;


		PartyManager.instance.UpdateParties();
	
		//Build list of Parties
		for (int i = 0; i < PartyManager.instance.parties.Count; i++)
		{
			PartyManager.PartyInfo party = PartyManager.instance.parties[i];
			
			UI_Btn_Party btn = SharedUtils.Instance(prefabPartyButtonTemp) as UI_Btn_Party;

			btn.transform.parent = partyButtonParent.transform;

			btn.transform.localPosition = SharedUtils.Zero;
			btn.transform.localRotation = SharedUtils.Identity;
			btn.transform.localScale = SharedUtils.One;
			//number for ordering
			if (i == 0)
			{
				btn.gameObject.name = "0";
			}
			else
			{	
				btn.gameObject.name = i.ToString();
			}	

			btn.Setup(party);
		}
		partyButtonParent.repositionNow = true;
	}

	public override void MOnDisable()
	{
		base.MOnDisable();

		for (int i = 0; i < partyButtonParent.transform.childCount; i++)
		{
			Transform t = partyButtonParent.transform.GetChild(i);
			Destroy(t.gameObject);
		}
	}
}
