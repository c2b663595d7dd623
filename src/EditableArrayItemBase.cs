using System;
using UnityEngine;

[Serializable]
public class EditableArrayItemBase
{
	public bool isCurrent;
	public bool collapsed;
	public string name = string.Empty;

    public virtual object Clone()
	{
		var self = new EditableArrayItemBase();
    
		self.name = name;
#if UNITY_EDITOR
		Debug.Log(CmTags.GAME_RESOURCES + "Added " + self.name);
#endif
		return self;
    }
}
