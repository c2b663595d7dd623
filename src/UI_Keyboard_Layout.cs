/*
 * Asset holding, for one system language, its base rows and its keyboard layouts.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Keyboard/Layout", 
	             fileName = "UI_Keyboard_Layout",
				 order = 100)]
public class UI_Keyboard_Layout : ScriptableObject
{
    public SystemLanguage						language;
	public List<KeyboardRow>					baseRows;
	public List<KeyboardLayout> 				layouts;
}
