/*
 * Drives a set of particle effects on one object so that enabling an ID starts the matching
 * effects and stops every other one. FX.Init must run before use: it caches each item's transform,
 * shows the object for one frame and turns emission off. EnableFXWithID lowercases the requested
 * ID before comparing it with each fxID, so only lowercase fxIDs can match. Stop only cuts
 * emission and flags the item; FX.Update then calls UpdateStop each frame until no particle system
 * is alive, and then hides the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class FXItem {
	public string fxID;
	public List<ParticleSystem> particleSystems;
	public bool snapToGroundCollision = false;
	
	public GameObject gameObject;
	private Transform transform;

	[RootSelectorAttribute("Fire Sound","AudioChartData",false,false)] public string fireSoundID;
	[System.NonSerialized] public bool stopping = false;
	
	public void Init() {
		transform = gameObject.transform;
		// FXItem is not a MonoBehaviour, so the coroutine that shows the object for one frame runs
		// on the SYBEVAN instance.
		SYBEVAN.instance.StartCoroutine(InitializeParticle());
		for(int x=0;x<particleSystems.Count;x++) {
			particleSystems[x].enableEmission = false;
		}
	}

	private IEnumerator InitializeParticle() {
		gameObject.SetActive(true);
		yield return new WaitForEndOfFrame();
		gameObject.SetActive(false);
	}

	public void Start(bool inAllowSound) {
		stopping = false;
		if(snapToGroundCollision) {
			int mask = GetLayer.TouchCollision();
			// Resetting to the parent's origin first keeps repeated starts from stacking earlier
			// ground offsets.
			transform.localPosition = SharedUtils.Zero;
			// The ray starts 2 units above and travels 3, so ground from 2 above to 1 below the
			// origin is found; with no hit the origin is kept.
			RaycastHit[] hits = Physics.RaycastAll(transform.position + Vector3.up*2,Vector3.down,3,mask);
			int closestHit = -1;
			float closestDistance = 10000000;
			for(int x=0;x<hits.Length;x++) {
				RaycastHit hit = hits[x];
				if(hit.distance < closestDistance) {
					closestHit = x;
					closestDistance = hit.distance;
				}
			}
			if(closestHit != -1) {
				transform.position = hits[closestHit].point;
			}
		}
		bool starting = false;
		for(int x=0;x<particleSystems.Count;x++) {
			if(particleSystems[x].enableEmission == false) {
				starting = true;
				particleSystems[x].enableEmission = true;
			}
		}
		// Activation and the fire sound happen only when the object was hidden or some system had
		// emission off, so restarting a running effect plays no second sound.
		if(!gameObject.activeSelf || starting) {
			gameObject.SetActive(true);
			if(!string.IsNullOrEmpty(fireSoundID) && inAllowSound) {
				AudioManager.instance.PlaySound(fireSoundID,transform.position);
			}
		}
	}

	public void Stop() {
		if(!gameObject.activeSelf) {
			return;
		}
		for(int x=0;x<particleSystems.Count;x++) {
			particleSystems[x].enableEmission = false;
		}
		stopping = true;
	}
	
	public void UpdateStop() {
		bool allDead = true;
		for(int x=0;x<particleSystems.Count;x++) {
			if(particleSystems[x].IsAlive() == true) {
				allDead = false;
				break;
			}
		}
		if(allDead) {
			gameObject.SetActive(false);
			stopping = false;
		}
	}
}

public class FX : MonoBehaviour {
	public List<FXItem> fxList = new List<FXItem>();
	
	private Dictionary<string,string> _toLowerDict = new Dictionary<string, string>();
	
	public void Init() {
		for(int x=0;x<fxList.Count;x++) {
			FXItem fxItem = fxList[x];
			fxItem.Init();
		}
	}
	
	private void Update () {
		for(int x=0;x<fxList.Count;x++) {
			FXItem fxItem = fxList[x];
			if(fxItem.stopping) {
				fxItem.UpdateStop();
			}
		}
	}
	
	public void EnableFXWithID( string inFXID, bool inEnable, bool inAllowSound ) {
		// Each distinct input string is lowercased once and cached, so repeated calls with it
		// don't allocate.
		if(!_toLowerDict.ContainsKey(inFXID)) {
			_toLowerDict.Add(inFXID,inFXID.ToLower());
		}
		inFXID = _toLowerDict[inFXID];

		for(int x=0;x<fxList.Count;x++) {
			FXItem fxItem = fxList[x];
			if(fxItem.fxID == inFXID) {
				if(inEnable == false) {
					fxItem.Stop();
				} else {
					fxItem.Start(inAllowSound);
				}
			} else {
				fxItem.Stop();
			}
		}
	}
}
