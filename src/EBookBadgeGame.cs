/*
 * Badge page that owns a set of badges and serves as the static instance they report to. MStart
 * attaches an EBookBadge to each badgeRef, and tapping one sets its bit in EBookGAF. Every MUpdate
 * shows each objectRef whose bit is set and grants a one-time gem reward once all badge bits are
 * set.
 */
using UnityEngine;

public class EBookBadgeGame : EBookObject
{
	[System.Serializable]
	public class Badge
	{
		public GameObject badgeRef;

		public GameObject objectRef;
	}

	public Badge[] badges;

	public GameObject fx;

	public static EBookBadgeGame instance { get; private set; }

	public override void MStart()
	{
		base.MStart();
		instance = this;
		AddBadges();
	}

	public override void MOnDestroy()
	{
		base.MOnDestroy();
		instance = null;
	}

	public override void MUpdate()
	{
		base.MUpdate();
		UpdateBadges();
	}

	/// <summary>
	/// Bits are read by array index, which matches the idx AddBadges assigned. With an empty badges
	/// array, both all-found checks pass.
	/// </summary>
	private void UpdateBadges()
	{
		int foundCount = 0;
		int badgeCount = 0;
		for (int i = 0; i < badges.Length; i++)
		{
			badgeCount++;
			EBookBadge component = badges[i].badgeRef.GetComponent<EBookBadge>();
			if (component == null)
			{
				Dbg.LogError("Badge index " + i + " is NULL");
				continue;
			}
			bool badgeBit = EBookGAF.instance.GetBadgeBit(component.idx);
			if (badgeBit)
			{
				foundCount++;
			}
			SharedUtils.SetActiveUI(badges[i].objectRef, badgeBit);
		}
		if (foundCount == badgeCount)
		{
			for (int j = 0; j < badges.Length; j++)
			{
				EBookBadge component2 = badges[j].badgeRef.GetComponent<EBookBadge>();
				EBookGAF.instance.SetBadgeBit(component2.idx);
			}
		}
		bool allBitsFound = true;
		for (int k = 0; k < badges.Length; k++)
		{
			if (!EBookGAF.instance.GetBadgeBit(k))
			{
				allBitsFound = false;
			}
		}
		// The found bit is set right after granting, so the reward runs once.
		if (allBitsFound && !EBookGAF.instance.GetFoundBit(25))
		{
			StartCoroutine(EBookGAF.instance.GiveGems("22021"));
			EBookGAF.instance.SetFoundBit(25);
			Dbg.Log("Reward Gems - Badges Found");
		}
	}

	private void AddBadges()
	{
		for (int i = 0; i < badges.Length; i++)
		{
			EBookBadge eBookBadge = badges[i].badgeRef.AddComponent<EBookBadge>();
			eBookBadge.Setup(badges[i].objectRef, i);
		}
	}

	/// <summary>
	/// Plays the effect at the touched badge, turned 180 degrees about y, then detaches it and
	/// destroys it after 2 seconds. The bit is set whether or not fx exists, and removing the
	/// Touchable stops further taps.
	/// </summary>
	public void TouchObject(GameObject inTouchedObject, Vector3 inOffset)
	{
		if (fx != null)
		{
			SharedUtils.PlaySound("22042");
			GameObject gameObject = SharedUtils.Instance(fx) as GameObject;
			gameObject.transform.parent = inTouchedObject.transform;
			gameObject.transform.localPosition = inOffset;
			gameObject.transform.localRotation = SharedUtils.Identity;
			gameObject.transform.localScale = SharedUtils.One;
			Vector3 localEulerAngles = gameObject.transform.localEulerAngles;
			localEulerAngles.y += 180f;
			gameObject.transform.localEulerAngles = localEulerAngles;
			gameObject.transform.parent = null;
			Object.Destroy(gameObject, 2f);
		}
		EBookBadge component = inTouchedObject.GetComponent<EBookBadge>();
		EBookGAF.instance.SetBadgeBit(component.idx);
		Object.Destroy(component.touchable);
	}
}
