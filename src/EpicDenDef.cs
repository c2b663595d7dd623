/*
 * Epic den entry holding one list of player names per language column, for five languages, plus a
 * calendar reference.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EpicDenDef : BaseDef
{
	public List<string> playerNamesEN = new List<string>();
	public List<string> playerNamesFR = new List<string>();
	public List<string> playerNamesES = new List<string>();
	public List<string> playerNamesDE = new List<string>();
	public List<string> playerNamesPT = new List<string>();
	public string calendarRef = string.Empty;
	
	public override void LoadEntry()
	{
		base.LoadEntry();
		// Name columns are split on '|', so "Ana|Ben" gives two names.
		playerNamesEN = LoadStringList("EnUserNames", '|');
		playerNamesFR = LoadStringList("FrUserNames", '|');
		playerNamesES = LoadStringList("EsUserNames", '|');
		playerNamesDE = LoadStringList("DeUserNames", '|');
		playerNamesPT = LoadStringList("PtUserNames", '|');

		calendarRef = LoadString ("CalendarRef");
	}
}
