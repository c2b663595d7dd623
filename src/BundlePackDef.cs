/*
 * One pack read from a chart row: a localized name ID, gem and sapphire amounts, and the ID lists
 * of avatar accessories, den accessories, avatars, dens and e-books it contains.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BundlePackDef : BaseDef
{
	public string localizedNameID;

	public int gems;

	public int sapphires;

	public List<string> avatarAccessories;

	public List<string> denAccessories;

	public List<string> avatars;

	public List<string> dens;

	public List<string> eBooks;

	public override void LoadEntry()
	{
		base.LoadEntry();
		localizedNameID = LoadString("LocalizedName");
		avatarAccessories = LoadStringList("AvatarAccessories", false);
		denAccessories = LoadStringList("DenAccessories", false);
		avatars = LoadStringList("Avatars", false);
		dens = LoadStringList("Dens", false);
		gems = LoadInt("Gems");
		sapphires = LoadInt("Sapphires");
		eBooks = LoadStringList("EBooks", false);
	}
}
