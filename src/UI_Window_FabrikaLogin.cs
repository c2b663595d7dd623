/*
 * Passes the username and password typed into the two input fields to the login call when the
 * login button is clicked.
 */
using UnityEngine;
using FENSANOR.NGUI;

public class UI_Window_FabrikaLogin : UIWindow
{
	//----------------------------------------------
	// Inspector
	//----------------------------------------------

	public UIInput inputFabrikaUsername;

	public UIInput inputFabrikaPassword;

	public void BtnClicked_FabrikaLogin()
	{
		Fabrika.login(inputFabrikaUsername.value, inputFabrikaPassword.value);
	}

}
