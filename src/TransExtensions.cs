/*
 * Extension methods on Transform that search a hierarchy by name or component type and push layer,
 * active state or material values down through it. Every component search passes includeInactive
 * true, so inactive objects are found and changed too, and these searches also include the root's
 * own components. Only the two name searches skip the root. The float setters and
 * SetAllChildShaderColor write to shared materials, so running SplitAllMaterials first keeps those
 * writes to this hierarchy's renderers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Transform helpers used as extension methods: searches, layers and material settings over a
/// whole hierarchy.
/// </summary>
public static class TransExtensions
{
	/// <summary>Depth-first search of the children (not the transform itself) by name; a miss is logged when inLogMissing.</summary>
	public static Transform FindChildByName(this Transform inTrans, string inName, bool inLogMissing = true)
	{
		// FindChild is a pre-order depth-first walk: each child is tested and then searched before
		// its next sibling. If child B has a descendant named X and a later sibling C is itself
		// named X, B's descendant is returned.
		Transform found = FindChild(inTrans, inName);
		if (found == null && inLogMissing) Dbg.LogWarning("FindChildByName: no " + inName + " under " + inTrans.name);
		return found;
	}

	private static Transform FindChild(Transform inTrans, string inName)
	{
		for (int i = 0; i < inTrans.childCount; i++)
		{
			Transform child = inTrans.GetChild(i);
			if (child.name == inName) return child;
			Transform found = FindChild(child, inName);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>Every transform below (not the transform itself) whose name contains inName.</summary>
	public static List<Transform> FindChildrenByName(this Transform inTrans, string inName)
	{
		List<Transform> found = new List<Transform>();
		foreach (Transform t in inTrans.GetComponentsInChildren<Transform>(true))
		{
			// The match is a case-sensitive substring test, so "Arm" also matches "LeftArmUpper".
			// The root is excluded because GetComponentsInChildren returns it too.
			if (t != inTrans && t.name.Contains(inName)) found.Add(t);
		}
		return found;
	}

	public static Transform FindSkinnedMeshObject(this Transform inTrans)
	{
		// Returns the first renderer found, which may be on the root itself, or null when the
		// hierarchy has none.
		SkinnedMeshRenderer skinned = inTrans.GetComponentInChildren<SkinnedMeshRenderer>(true);
		return skinned != null ? skinned.transform : null;
	}

	public static Transform FindSkinnedMeshObjectContainingName(this Transform inTrans, string inName)
	{
		foreach (SkinnedMeshRenderer skinned in inTrans.GetComponentsInChildren<SkinnedMeshRenderer>(true))
		{
			// The substring test is on the renderer object's name, and the first match in search
			// order wins.
			if (skinned.name.Contains(inName)) return skinned.transform;
		}
		return null;
	}

	public static List<MeshCollider> GetAllChildMeshColliders(this Transform inTrans)
	{
		// Each call builds a new list.
		return new List<MeshCollider>(inTrans.GetComponentsInChildren<MeshCollider>(true));
	}

	public static List<Renderer> GetAllChildRenderers(this Transform inTrans)
	{
		return new List<Renderer>(inTrans.GetComponentsInChildren<Renderer>(true));
	}

	public static List<ParticleSystem> GetAllChildParticleSystems(this Transform inTrans)
	{
		return new List<ParticleSystem>(inTrans.GetComponentsInChildren<ParticleSystem>(true));
	}

	public static List<Animation> GetAllChildAnimations(this Transform inTrans)
	{
		return new List<Animation>(inTrans.GetComponentsInChildren<Animation>(true));
	}

	public static List<Animator> GetAllChildAnimators(this Transform inTrans)
	{
		return new List<Animator>(inTrans.GetComponentsInChildren<Animator>(true));
	}

	/// <summary>The tweens below with the given tween group.</summary>
	public static List<UITweener> GetAllChildUITweeners(this Transform inTrans, int inTweenGroup)
	{
		List<UITweener> found = new List<UITweener>();
		foreach (UITweener t in inTrans.GetComponentsInChildren<UITweener>(true))
		{
			// Only an exact tween group match is kept.
			if (t.tweenGroup == inTweenGroup) found.Add(t);
		}
		return found;
	}

	/// <summary>Turns the effects (particle system objects) below on or off.</summary>
	public static void SetActiveFXRecursively(this Transform inTrans, bool inActive)
	{
		// Toggles the whole GameObject holding each particle system, so other components and
		// children on that object switch with it.
		foreach (ParticleSystem ps in inTrans.GetComponentsInChildren<ParticleSystem>(true)) ps.gameObject.SetActive(inActive);
	}

	public static void SetLayer(this Transform inTrans, int inLayer)
	{
		// Recursion follows childCount, which counts inactive children, so the whole subtree gets
		// the layer.
		inTrans.gameObject.layer = inLayer;
		for (int i = 0; i < inTrans.childCount; i++) inTrans.GetChild(i).SetLayer(inLayer);
	}

	/// <summary>Gives every renderer its own copies of its materials, so later changes stay local.</summary>
	public static void SplitAllMaterials(this Transform inTrans)
	{
		foreach (Renderer r in inTrans.GetComponentsInChildren<Renderer>(true))
		{
			Material[] shared = r.sharedMaterials;
			Material[] copies = new Material[shared.Length];
			// Null slots stay null, so the slot count and the submesh-to-material mapping stay
			// unchanged. Each call makes fresh copies, even of materials that are already copies.
			for (int i = 0; i < shared.Length; i++) copies[i] = shared[i] != null ? new Material(shared[i]) : null;
			r.sharedMaterials = copies;
		}
	}

	public static void SetAllChildColors(this Transform inTrans, string inProperty, Color inColor, bool inShared)
	{
		foreach (Renderer r in inTrans.GetComponentsInChildren<Renderer>(true))
		{
			// With inShared true, the change also reaches other renderers that share the same
			// material assets. With false, r.materials gives this renderer its own instances.
			foreach (Material m in inShared ? r.sharedMaterials : r.materials)
			{
				if (m != null) m.SetColor(inProperty, inColor);
			}
		}
	}

	public static void SetAllChildShaderColor(this Transform inTrans, string inProperty, Color inColor)
	{
		inTrans.SetAllChildColors(inProperty, inColor, true);
	}

	public static void SetAllChildMultiShaderQuality(this Transform inTrans, QualityLevel inQuality)
	{
		// The enum's underlying number becomes the float value, so a member with value 2 writes
		// 2f.
		SetAllChildFloat(inTrans, "_Quality", (float)inQuality);
	}

	public static void SetAllChildMultiShaderDirty(this Transform inTrans, bool inDirty)
	{
		SetAllChildFloat(inTrans, "_Dirty", inDirty ? 1f : 0f);
	}

	private static void SetAllChildFloat(Transform inTrans, string inProperty, float inValue)
	{
		foreach (Renderer r in inTrans.GetComponentsInChildren<Renderer>(true))
		{
			// This always writes shared materials and skips empty slots.
			foreach (Material m in r.sharedMaterials)
			{
				if (m != null) m.SetFloat(inProperty, inValue);
			}
		}
	}
}
