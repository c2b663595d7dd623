/*
 * An empty UIPopup subclass; all its behaviour comes from the base class.
 */
using FENSANOR;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_Account_Register_Reward : UIPopup
{
}
