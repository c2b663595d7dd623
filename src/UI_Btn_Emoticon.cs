/*
 * Emote button. Each enable sets it to zero scale and plays tween group 10 to bring it in. Setup
 * gives each group-10 tween a random delay of up to 0.2 seconds, so several buttons appear
 * staggered, then loads the emote's icon texture from its bundle. Clicking makes the local avatar,
 * if present, play the emote, and it plays a sound.
 */
using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_Emoticon : ManagedBehaviour
{
	private AvatarEmoteDef _def;
	public UITexture textureEmote;

	public GameObject groupLoading;
	
	public override void MOnEnable()
	{
		base.MOnEnable();
		transform.localScale = Vector3.zero;
		UIUtils.PlayTweenGroup(gameObject, 10);
	}
	
	public void Setup(AvatarEmoteDef inDef, UI_Window_Emotes inWindow)
	{
		_def = inDef;
		SYBEVAN.instance.StartCoroutine(SpawnEmote());
	}
	
	private IEnumerator SpawnEmote()
	{
		Loading(true);
		
		UITweener[] tweens = GetComponents<UITweener>();
		for (int i = 0; i < tweens.Length; ++i)
		{
			if (tweens[i].tweenGroup == 10)
			{
				tweens[i].delay = Random.Range(0f, 0.2f);
			}
		}
		
		Texture2D tempIcon = null;
		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture2D>(_def.bundleID, delegate(Texture2D loadedAsset) { tempIcon = loadedAsset; }));
		textureEmote.mainTexture = tempIcon;
		
		// The loading group is hidden only at the end of the frame after the texture is assigned.
		yield return new WaitForEndOfFrame();
		
		Loading(false);
	}
	
	public void Emote()
	{
		if (Avatar_Local.instance)
		{
			Avatar_Local.instance.Emote(_def, 0);
		}
		
		AudioManager.instance.PlaySound("17969");
	}
	
	private void Loading(bool inValue)
	{
		SharedUtils.SetActiveUI(groupLoading, inValue);
	}
}
