/*
 * A den item that builds its physics, touch and social behaviour at runtime. SetInfo or MStart
 * launches Initialize once, which loads a DenAccessoryDataObject and adds a kinematic Rigidbody,
 * trigger colliders, mesh colliders and a Touchable; outside the store it also spawns social and
 * attachment objects. Each MUpdate sets shadows from the item's height, follows DenManager's
 * customizing mode, and counts actors in the trigger to switch social objects and animation. Touch
 * handlers forward to DenItemManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DenItem : DenItemBase
{
	/// <summary>
	/// Time.time is constant within a frame, so once a stay callback stores it, the other stay
	/// callbacks in that frame are skipped.
	/// </summary>
	private float _stayTimeStep;

	public BoxCollider boxCollider;
	
	public MeshCollider meshCollider;

	/// <summary>
	/// Mesh colliders found on children in Initialize. The ones Initialize generates from renderers
	/// are not added here, so SetMeshColliders and DestroyMeshColliders don't reach them.
	/// </summary>
	public List<MeshCollider> meshColliders;
	
	public SphereCollider sphereCollider;
	
	public DenItem parentDenItem;
	
	public Transform storePivot;
	
	public Touchable touchable;
	
	/// <summary>
	/// Stays null if the bundle load yields nothing; per-frame code checks it before use.
	/// </summary>
	private DenAccessoryDataObject _data;
	
	private Animation _animation;
	
	private bool _isInStore;
	
	private bool _initialized;

	/// <summary>
	/// Actors inside the triggers, kept free of duplicates by the trigger callbacks. Destroyed
	/// actors compare equal to null, and UpdateInteractive skips them.
	/// </summary>
	public List<Actor> _interactiveActors = new List<Actor>();
	
	private List<bool> _interacting = new List<bool>();
	
	private List<Renderer> _renderers = new List<Renderer>();
	
	public List<string> _socialActions = new List<string>();
	
	/// <summary>
	/// Indexed like _data.socialInfo; UpdateSocialActions does nothing until the two counts match.
	/// </summary>
	public List<GameObject> _interactiveObjects = new List<GameObject>();
	
	/// <summary>
	/// Indexed like _data.attachmentInfo, which MUpdate relies on.
	/// </summary>
	public List<GameObject> _attachedObjects = new List<GameObject>();

	private bool _isCastingShadow = true;

	private bool _allowInitialization = true;

	/// <summary>
	/// Touches the renderers only when the value changes, so per-frame assignment is cheap.
	/// </summary>
	private bool IsCastingShadow
	{
		get
		{
			return _isCastingShadow;
		}
		set
		{
			if (value != _isCastingShadow)
			{
				_isCastingShadow = value;
				GetRenderers();
				for (int i = 0; i < _renderers.Count; i++)
				{
					_renderers[i].shadowCastingMode = ((!_isCastingShadow) ? UnityEngine.Rendering.ShadowCastingMode.Off : UnityEngine.Rendering.ShadowCastingMode.On);
				}
			}
		}
	}

	/// <summary>
	/// Fills the cache from child renderers on first use. An object with none keeps an empty list
	/// and searches again on every call.
	/// </summary>
	private List<Renderer> GetRenderers()
	{
		if (_renderers == null)
		{
			_renderers = new List<Renderer>();
		}
		if (_renderers.Count == 0)
		{
			_renderers = gameObject.transform.GetAllChildRenderers();
		}
		return _renderers;
	}

	public bool allowInitialization
	{
		get
		{
			return _allowInitialization;
		}
		set
		{
			_allowInitialization = value;
		}
	}

	public void SetParentDenItem(DenItem inParentDenItem)
	{
		parentDenItem = inParentDenItem;
		if (parentDenItem != null)
		{
			gameObject.transform.parent = parentDenItem.transform;
		}
		else
		{
			gameObject.transform.parent = null;
		}
	}

	/// <summary>
	/// Rewinds the default clip and stops playback unless the data forces animation; without
	/// denAccessoryInfo only the rewind happens.
	/// </summary>
	public void ResetAnimation()
	{
		if (_animation == null)
		{
			_animation = gameObject.GetComponentInChildren<Animation>();
		}
		if (_animation != null)
		{
			if (_animation.clip != null)
			{
				_animation[_animation.clip.name].time = 0.0f;
			}
			if (denAccessoryInfo != null && (!(_data != null) || !_data.forceAnimate))
			{
				_animation.Stop();
			}
		}
	}
	
	public void SetInfo(DenAccessoryInfo inInfo, bool isStub = false, bool isInStore = false)
	{
		_isInStore = isInStore;
		denAccessoryInfo = inInfo;
		// Runs on the SYBEVAN host, so the coroutine outlives this component's own coroutine
		// scheduling.
		SYBEVAN.instance.StartCoroutine(Initialize());
	}

	public override void MStart()
	{
		base.MStart();
		SYBEVAN.instance.StartCoroutine(Initialize());
	}

	/// <summary>
	/// Runs at most once: _initialized is set before any yield, so the second start from SetInfo or
	/// MStart exits at once. A run blocked by allowInitialization leaves _initialized unset, so a
	/// later start can still proceed.
	/// </summary>
	private IEnumerator Initialize()
	{
		if(!allowInitialization || _initialized)
			yield break;
		
		_initialized = true;

		if (denAccessoryInfo == null)
		{
			Dbg.LogError("NULL denAccessoryInfo for " + gameObject.name);
		}

		if (denAccessoryInfo.def == null)
		{
			Dbg.LogError("NULL denAccessoryInfo.def for " + gameObject.name);
		}

		storePivot = gameObject.transform.FindChildByName("storepivot");
		
		if (storePivot == null)
		{
			Dbg.LogError("Store Pivot missing from " + gameObject.name);
		}

		DenAccessoryDef def = denAccessoryInfo.def as DenAccessoryDef;
		
		// Kinematic and gravity-free, so trigger messages can fire without physics moving the
		// item.
		Rigidbody rb = gameObject.AddComponent<Rigidbody>();
		rb.isKinematic = true;
		rb.useGravity = false;
		// Cleared so the check after the load shows whether the callback delivered an asset.
		_data = null;

		if(def.itemType == DenAccessoryDef.EItemType.FLOORING || def.itemType == DenAccessoryDef.EItemType.WALLPAPER)
		{
			Dbg.LogError("Unable to spawn den item: " + def.defName);
			yield break;
		}
		
		string dataPath = def.fullBundleID + "Data";

		//Queue up the querying for the data prefab
		yield return StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<DenAccessoryDataObject>(dataPath, (DenAccessoryDataObject loadedAsset) =>
		{
			_data = loadedAsset;
		}));
		
		if (_data == null)
		{
			Dbg.LogError("Data NOT FOUND for " + def.defName);
			yield break;
		}

		// Trigger box sized from the data; together with the sphere it drives the actor tracking.
		boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.center = _data.collisionCenter;
		boxCollider.size = _data.collisionSize;
		boxCollider.isTrigger = true;
		Dbg.Log("BoxCollider Info - Center (" + boxCollider.center + ")  - Size (" + boxCollider.size + ")");

		// Radius zero until SpawnInteractive widens it to a social entry's interactiveRadius.
		SphereCollider sc = gameObject.AddComponent<SphereCollider>();
		sc.radius = 0.0f;
		sc.isTrigger = true;
		sc.center = boxCollider.center;

		meshColliders = gameObject.transform.GetAllChildMeshColliders();
		if(meshColliders.Count > 0)
			meshCollider = meshColliders[0];
		if (meshColliders.Count > 1)
			Dbg.LogError("DenItem has multiple mesh collisions - this will cause a problem with stacking and climbing!");

		sphereCollider = sc;

		// With no found mesh collider, one is added on each renderer's object, fed the skinned
		// mesh or else the MeshFilter mesh. The first one added becomes meshCollider.
		if (meshCollider == null)
		{
			GetRenderers();
			for (int ii = 0; ii < _renderers.Count; ++ii)
			{
				SkinnedMeshRenderer smr = _renderers[ii] as SkinnedMeshRenderer;
				MeshCollider mc = _renderers[ii].gameObject.AddComponent<MeshCollider>();
				MeshFilter mf = _renderers[ii].gameObject.GetComponent<MeshFilter>();
				if (mc != null)
				{
					if (smr != null)
					{
						mc.sharedMesh = smr.sharedMesh;
					}
					else if(mf != null)
					{
						mc.sharedMesh = mf.sharedMesh;
					}

					if(meshCollider == null)
					{
						meshCollider = mc;
					}
				}
			}
		}

		// Items that can be neither climbed nor stacked on lose all mesh colliders and keep only
		// the triggers.
		if(!def.canClimb && !def.canStackOn)
		{
			for (int ii = 0; ii < _renderers.Count; ++ii)
			{
				MeshCollider mc = _renderers[ii].gameObject.GetComponent<MeshCollider>();
				if(mc != null)
					GameObject.Destroy(mc);
			}
			for (int ii = 0; ii < meshColliders.Count; ++ii)
			{
				GameObject.Destroy(meshColliders[ii]);
			}
			if(meshCollider != null)
				GameObject.Destroy(meshCollider);
		}

		Touchable tb = gameObject.AddComponent<Touchable>();
		tb.isSelectable = true;
		tb.isDraggable = true;
		tb.isRotatable = true;
		tb.timeBeforeDrag = 0;
		tb.passThroughToWorldOnDrag = true;

		if(def.canStack)
		{
			tb.usesTouchLayerName = "DenStackables";
		}
		else
		{
			tb.usesTouchLayerName = "DenItems";
		}
		
		// touchable is assigned after this wait, so MUpdate only toggles it from then on.
		yield return new WaitForEndOfFrame();
		touchable = tb;
		
		// Store items get no social or attachment objects, so UpdateSocialActions stays idle for
		// them.
		if(!_isInStore)
		{
			SpawnInteractive();
			
			SpawnAttachments();
		}
		
		ClearInteractiveActors();
		
		AddSocialActions();
		
		ResetAnimation();
		
		// Runs last so the layer also reaches the spawned social and attachment objects.
		SharedUtils.SetLayerRecursively(gameObject, GetLayer.DenItemCollision());
	}

	/// <summary>
	/// Collects the lowercased animation names of the actions each social entry references; IDs
	/// without a def are skipped.
	/// </summary>
	private void AddSocialActions()
	{
		if (_data != null && _data.socialInfo.Count > 0)
		{
			for (int i = 0; i < _data.socialInfo.Count; i++)
			{
				for (int j = 0; j < _data.socialInfo[i].interactiveActions.Count; j++)
				{
					AvatarActionDef defWithDefID = ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID(_data.socialInfo[i].interactiveActions[j].interactiveAction);
					if (defWithDefID != null)
					{
						_socialActions.Add(defWithDefID.animationName.ToLower());
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns only once. Each entry is parented to the child named by attachNodeName, or to the
	/// item root if none matches, and placed at its local position and rotation; a missing
	/// reference yields an empty object.
	/// </summary>
	private void SpawnAttachments()
	{
		if (_attachedObjects.Count > 0 || _data.attachmentInfo.Count == 0)
		{
			return;
		}
		GameObject item = null;
		for (int i = 0; i < _data.attachmentInfo.Count; i++)
		{
			Transform transform = gameObject.transform.FindChildByName(_data.attachmentInfo[i].attachNodeName);
			if (null == transform)
				transform = gameObject.transform;
			if (null == _data.attachmentInfo[i].objectReference)
			{
				Dbg.LogError("ObjectReference is NULL for " + denAccessoryInfo.def.defName + ". For Creating new GameObject");
				item = new GameObject("attachmentInfo");
			}
			else
			{
				item = (SharedUtils.Instance(_data.attachmentInfo[i].objectReference) as GameObject);
			}
			item.name = gameObject.name + "attachmentInfo";
			item.transform.parent = transform;
			item.transform.localPosition = _data.attachmentInfo[i].localPosition;
			item.transform.localEulerAngles = _data.attachmentInfo[i].localRotation;
			switch (_data.attachmentInfo[i].customLogic)
			{
				case DenAccessoryDataObject.ECustomLogic.EBOOK:
					EBookSplash eBookSplash = item.AddComponent<EBookSplash>();
					eBookSplash.returnSpawnPoint = null;
					break;
			}
			_attachedObjects.Add(item);
		}
	}

	/// <summary>
	/// Shadows are cast only when the item is at most 1 unit above the local avatar's base: with
	/// the base at y 0, an item at y 0.8 casts them and one at 1.5 does not.
	/// </summary>
	public override void MUpdate()
	{
		base.MUpdate();
		if (Avatar_Local.instance != null)
		{
			IsCastingShadow = (base.transform.position.y <= Avatar_Local.instance.actor.offsetBase.position.y + 1.0f);
		}
		bool flag = SingletonManagerBase<DenManager>.instance != null && SingletonManagerBase<DenManager>.instance.Customizing;
		if (_data != null)
		{
			for (int i = 0; i < _data.attachmentInfo.Count; i++)
			{
				// Attachments whose customLogic is not the zero value are hidden while DenManager
				// is customizing; flag also enables the Touchable only then.
				if (i < _attachedObjects.Count && _attachedObjects[i] != null && _data.attachmentInfo[i].customLogic != 0)
				{
					SharedUtils.SetActive(_attachedObjects[i], !flag);
				}
			}
		}
		if (touchable != null && touchable.enabled != flag)
		{
			touchable.enabled = flag;
		}
		UpdateInteractive();
	}

	/// <summary>
	/// Counts actors whose current animation matches a social action; the break makes each actor
	/// count once. The count drives UpdateSocialActions, and then PlayAnimation runs.
	/// </summary>
	private void UpdateInteractive()
	{
		int num = 0;
		for (int i = 0; i < _interactiveActors.Count; i++)
		{
			Actor actor = _interactiveActors[i];
			if (actor != null)
			{
				bool flag = false;
				for (int j = 0; j < _socialActions.Count; j++)
				{
					if (actor.currentAnim.ToLower() == _socialActions[j])
					{
						flag = true;
						break;
					}
				}
				if (flag)
				{
					num++;
				}
			}
		}
		UpdateSocialActions(num);
		PlayAnimation();
	}

	public void ClearInteractiveActors()
	{
		_interactiveActors.Clear();
	}

	private void OnTriggerEnter(Collider inCollider)
	{
		Actor component = inCollider.gameObject.GetComponent<Actor>();
		if (component != null && !_interactiveActors.Contains(component))
		{
			_interactiveActors.Add(component);
		}
	}

	private void OnTriggerStay(Collider inCollider)
	{
		if(Time.time > _stayTimeStep)
		{
			_stayTimeStep = Time.time;
			Actor component = inCollider.gameObject.GetComponent<Actor>();
			if (component != null && !_interactiveActors.Contains(component))
			{
				_interactiveActors.Add(component);
			}
		}
	}

	private void OnTriggerExit(Collider inCollider)
	{
		Actor component = inCollider.gameObject.GetComponent<Actor>();
		if (component != null)
		{
			_interactiveActors.Remove(component);
		}
	}

	/// <summary>
	/// Waits for SpawnInteractive to fill one object per social entry. An entry is on when its
	/// interactiveCount is positive and at least that many actors are performing social actions:
	/// with interactiveCount 2, one actor leaves it off and two turn it on, while a count of 0
	/// never turns on.
	/// </summary>
	private void UpdateSocialActions(int inInteractiveActions)
	{
		if (!(_data == null) && _data.socialInfo.Count != 0 && _data.socialInfo.Count == _interactiveObjects.Count)
		{
			bool state = false;
			while (_interacting.Count < _data.socialInfo.Count)
			{
				_interacting.Add(false);
			}
			for (int i = 0; i < _data.socialInfo.Count; i++)
			{
				state = (_data.socialInfo[i].interactiveCount > 0 && inInteractiveActions >= _data.socialInfo[i].interactiveCount);
				SharedUtils.SetActive(_interactiveObjects[i], state);
				if (_interacting[i] != state)
				{
					_interacting[i] = state;
				}
			}
		}
	}
	
	public void SetMeshColliders(bool inActive)
	{
		if(meshColliders == null)
			return;
		
		for(int ii = meshColliders.Count - 1; ii >= 0; --ii)
		{
			if(meshColliders[ii] == null)
				continue;
			
			if (meshColliders[ii].enabled != inActive)
				meshColliders[ii].enabled = inActive;
		}
	}

	/// <summary>
	/// After this the list is null, so SetMeshColliders returns immediately.
	/// </summary>
	public void DestroyMeshColliders()
	{
		if(meshColliders == null)
			return;
			
		for(int ii = meshColliders.Count - 1; ii >= 0; --ii)
		{
			Destroy(meshColliders[ii]);
		}
		meshColliders.Clear();
		meshColliders = null;
	}

	/// <summary>
	/// Starts playback only when an Animation exists and isn't playing, either because forceAnimate
	/// is set or because a social entry is on. It never stops playback; ResetAnimation does that.
	/// </summary>
	private void PlayAnimation()
	{
		if (denAccessoryInfo == null)
		{
			return;
		}
		if (_animation == null)
		{
			_animation = gameObject.GetComponentInChildren<Animation>();
		}
		if (!(_animation == null) && (!(_animation != null) || !_animation.isPlaying))
		{
			if (_data != null && _data.forceAnimate)
			{
				_animation.Play();
				return;
			}
			for (int i = 0; i < _interacting.Count; i++)
			{
				if (_interacting[i])
				{
					_animation.Play();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Spawns once, parenting like SpawnAttachments, and each object starts inactive at its entry's
	/// index. Each entry with a positive interactiveRadius overwrites the sphere's radius, so the
	/// last such entry wins.
	/// </summary>
	private void SpawnInteractive()
	{
		if (_interactiveObjects.Count > 0 || _data == null || _data.socialInfo.Count == 0)
		{
			return;
		}
		while (_interactiveObjects.Count < _data.socialInfo.Count)
		{
			_interactiveObjects.Add(null);
		}
		GameObject item = null;
		for (int i = 0; i < _data.socialInfo.Count; i++)
		{
			Transform transform = gameObject.transform.FindChildByName(_data.socialInfo[i].attachNodeName);
			if (null == transform)
				transform = gameObject.transform;
			if (null == _data.socialInfo[i].objectReference)
			{
				Dbg.LogError("ObjectReference is NULL for " + denAccessoryInfo.def.defName + ". For Creating new GameObject");
				item = new GameObject("socialInfo");
			}
			else
			{
				item = (SharedUtils.Instance(_data.socialInfo[i].objectReference) as GameObject);
			}
			item.name = gameObject.name + "socialInfo";
			item.transform.parent = transform;
			item.transform.localPosition = _data.socialInfo[i].localPosition;
			item.transform.localEulerAngles = _data.socialInfo[i].localRotation;
			switch (_data.socialInfo[i].customLogic)
			{
				case DenAccessoryDataObject.ECustomLogic.EBOOK:
					EBookSplash eBookSplash = item.AddComponent<EBookSplash>();
					eBookSplash.returnSpawnPoint = null;
					break;
			}
			if (sphereCollider != null && _data.socialInfo[i].interactiveRadius > 0.0f)
			{
				sphereCollider.radius = _data.socialInfo[i].interactiveRadius;
				sphereCollider.enabled = false;
				sphereCollider.enabled = true;
			}
			SharedUtils.SetActive(item, false);
			_interactiveObjects[i] = item;
		}
	}

	/// <summary>
	/// Every Touch handler except TouchDeselect returns early outside customizing mode. Select,
	/// drag and release go to DenItemManager, while hold and rotate do nothing further.
	/// </summary>
	public void TouchSelect(Touchable inTouchable)
	{
		if(SingletonManagerBase<DenManager>.instance.Customizing == false)
			return;

		inTouchable.timeBeforeDrag = 0;

		SingletonManagerBase<DenItemManager>.instance.TouchDenItem(this);
	}

	public void TouchDeselect(Touchable inTouchable)
	{
		SingletonManagerBase<DenItemManager>.instance.ResetDenItem();
	}

	public void TouchRelease(Touchable inTouchable)
	{
		if(SingletonManagerBase<DenManager>.instance.Customizing == false)
			return;
		SingletonManagerBase<DenItemManager>.instance.ReleaseDenItem();
	}

	public void TouchHold(Touchable inTouchable)
	{
		if(SingletonManagerBase<DenManager>.instance.Customizing == false)
			return;
	}

	public void TouchDragStart(Touchable inTouchable)
	{
		if(SingletonManagerBase<DenManager>.instance.Customizing == false)
			return;

		SingletonManagerBase<DenItemManager>.instance.DragDenItemStart();
	}
	
	public void TouchDrag(Touchable inTouchable)
	{
		if(SingletonManagerBase<DenManager>.instance.Customizing == false)
			return;
		SingletonManagerBase<DenItemManager>.instance.DragDenItem();
	}

	public void TouchDragRelease(Touchable inTouchable)
	{
		if(SingletonManagerBase<DenManager>.instance.Customizing == false)
			return;
		SingletonManagerBase<DenItemManager>.instance.ReleaseDenItem();
	}

	public void TouchRotateStart(Touchable inTouchable)
	{
		if(SingletonManagerBase<DenManager>.instance.Customizing == false)
			return;
	}

	public void TouchRotate(Touchable inTouchable)
	{
		if(SingletonManagerBase<DenManager>.instance.Customizing == false)
			return;
	}

	public void TouchRotateRelease(Touchable inTouchable)
	{
		if(SingletonManagerBase<DenManager>.instance.Customizing == false)
			return;
	}
}
