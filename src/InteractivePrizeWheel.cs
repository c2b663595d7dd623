/*
 * Builds and runs a prize wheel. Setup reads a prize definition and lays out one divider and one
 * icon per chest, evenly spaced around the wheel. It records each slice's centre angle, finds the
 * slice holding the chest to win, and picks a random target near three full turns. FixedUpdate
 * then waits for input: a plain click spins the wheel at once, or in tactile mode the wheel
 * follows a drag and a fast release sets the direction and extra turns. While spinning, the wheel
 * eases to rotateTo over lerpTime seconds, then calls Win, freezes and disables itself. Setup must
 * run before any spin, because rotationOfPrize and rotateTo are set there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InteractivePrizeWheel: MonoBehaviour {

	private class Prize {
		public string name;
		public PrizeChestDef chest;
	}

	public Rigidbody wheel;
	public HingeJoint klinker;
	public GameObject prefabPrizeFX;
	public GameObject prefabPrizeTrailFX;
	public GameObject prefabDivider;
	public GameObject prefabIcon;

	private GameObject
		_spawnedPrizeFX;
	private object
		wheelCompletePassbackData;
	private bool
		_spinning;
	private const float
		degrees = 360f;
	private float
		massWheel = 100f,
		massKlicker = 10f,
		klinkerEpsilon = 7f,
		dividerDegrees,
		initWheelZRot,
		initialAngleOfMouse,
		angle,
		prevAngle,
		currentLerpTime;
	private Vector3
		_klinkerAxis = new Vector3(0f, 0f, 1f);
	private PrizeChestDef
		chestToWin;
	private Dictionary<Prize,float>
		prizes = new Dictionary<Prize,float>();
	private float
		rotationOfPrize;
	private bool
		_tactile,
		cwRotation;
	private float
		initialWheelRotation;
	public List<Transform>
		_locators = new List<Transform>();
	private float
		numberOfPegs = 13f,
		rotateTo = 360f,
		lerpTime = 4f;
	private bool
		down = false;

	/// <summary>
	/// Loads a chest's bundled model and optional attachment, and parents both under the given
	/// anchor on the UI layer. Setup starts one of these per chest, so the loads run side by side.
	/// </summary>
	private IEnumerator DownloadPrizeWheelObject(string path, GameObject parent, float uniformScale = 1f) {
		GameObject tex = null; 
		// Waits for the bundle load started on the SYBEVAN instance; the callback stores the
		// loaded prefab in tex.
		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<GameObject>(path + "/Model", loadedAsset => tex = loadedAsset)); 
		if (tex == null) {
			Dbg.LogError("NULL " + path);
		}
		GameObject clone = SharedUtils.Instance(tex) as GameObject;
		clone.transform.parent = parent.transform;
		clone.layer = LayerMask.NameToLayer("UI");
		clone.transform.localPosition = new Vector3(0, 0, 100);
		// The base scale of 100 is multiplied by uniformScale; Setup passes 2π divided by the peg
		// count, so 8 pegs gives about 78.5.
		clone.transform.localScale = new Vector3(100f * uniformScale, 100f * uniformScale, 100f * uniformScale);
		clone.transform.localRotation = Quaternion.identity;
		clone.transform.Rotate(new Vector3(-20, -160, 0)); // magic number pitch -20 and yaw -160 to make the model face us

		GameObject asset = null;
		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.InstantiateBundledAssetAtPath<GameObject>(path + "/Attachment", loadedAsset => asset = loadedAsset)); // grabbing the attachment
		if (asset != null) {
			if(asset == null) {
				yield break;
			}
			// The attachment sits at the anchor's origin with no rotation, unlike the model, which
			// is pushed to z 100 and turned.
			asset.transform.parent = parent.transform;
			asset.transform.localPosition = SharedUtils.Zero;
			asset.transform.localRotation = SharedUtils.Identity;
			asset.layer = LayerMask.NameToLayer("UI");
		}
	}

	public void Setup(PrizeInfo inPrizeInfo, object inPassbackData) {
		// Reads the tactile flag from chart data, defaulting to false; this chooses between
		// click-to-spin and drag-to-spin in FixedUpdate.
		_tactile = GlobalChartData.GetBoolWithDefID("21059", false);
		wheelCompletePassbackData = inPassbackData;
		// With no prize definition id, nothing is built, but the passback data and tactile flag
		// are already stored.
		if (string.IsNullOrEmpty(inPrizeInfo.prizeDefId)) {
			return;
		}
		SharedUtils.SetActive(klinker.gameObject, false);
		PrizeDef inPrizeData = ChartDataObject<PrizeDef, PrizeChartData>.GetDefWithDefID(inPrizeInfo.prizeDefId);
		numberOfPegs = inPrizeData.prizeChestRefArray.Count;
		// With fewer than two chests there is no wheel to spin, so the completion coroutine runs
		// with a zero wait.
		if (numberOfPegs < 2) {
			StartCoroutine(HandleSpinComplete(0));
			return;
		}
		// Example with 8 chests: each slice is 45 degrees, halfAngle is 22.5, and the slice
		// centres stored in prizes are 22.5, 67.5, 112.5 and so on.
		dividerDegrees = degrees / numberOfPegs;
		float tempRot = 0;
		float halfAngle = dividerDegrees / 2f;
		float scale = numberOfPegs / 4f;
		for (int i = 0; i < numberOfPegs; i++) {
			GameObject divider = SharedUtils.Instance(prefabDivider) as GameObject;
			divider.transform.parent = wheel.transform;
			divider.transform.localPosition = new Vector3(0f, 0f, .065f);
			divider.transform.localScale = SharedUtils.One;
			divider.transform.localRotation = Quaternion.identity;
			divider.transform.Rotate(new Vector3(0, 0, tempRot));
			Prize p = new Prize();
			p.name = "prize" + i.ToString();
			prizes.Add(p, tempRot + halfAngle);
			tempRot += dividerDegrees;

			PrizeChestDef chestDef = ChartDataObject<PrizeChestDef, PrizeChestChartData>.GetDefWithDefID(inPrizeData.prizeChestRefArray[i]);
			if (chestDef != null) {
				// If more than one chest matches the requested index, the last one wins; if none
				// match, chestToWin stays null.
				if (chestDef.integerDefID == inPrizeInfo.chestIndex) {
					chestToWin = chestDef;
				}
				p.chest = chestDef;
			}
		}
		tempRot = 0;
		for (int i = 0; i < numberOfPegs; i++) {
			GameObject icon = SharedUtils.Instance(prefabIcon) as GameObject;
			icon.transform.parent = wheel.transform;
			icon.transform.localPosition = SharedUtils.Zero;
			icon.transform.localScale = SharedUtils.One;

			PrizeChestDef chestDef = ChartDataObject<PrizeChestDef, PrizeChestChartData>.GetDefWithDefID(inPrizeData.prizeChestRefArray[i]);
			if (chestDef != null) {
				StartCoroutine(DownloadPrizeWheelObject(chestDef.bundleID, icon.transform.FindChildByName("ImagePosition").gameObject, Mathf.PI / (numberOfPegs / 2f)));
			}
			GameObject imageAnchor = null;
			if (numberOfPegs > 6) {
				imageAnchor = icon.transform.FindChildByName("ImagePosition").gameObject;
				// Moves the image inward for crowded wheels: 8 pegs gives x −0.625, and from 12
				// pegs on the value is held at −0.75.
				imageAnchor.transform.localPosition = new Vector3(Mathf.Max(-1 + 3f / numberOfPegs, -.75f), 0f, 0f);
			}

			GameObject article = icon.transform.FindChildByName("Icon").gameObject;
			article.name += ((int)i);
			if (numberOfPegs > 6) {
				// Shrinks the icon by pegs/4, so 8 pegs halves it.
				article.transform.localScale = new Vector3(article.transform.localScale.x / scale, article.transform.localScale.y / scale, article.transform.localScale.z / scale);
			}
			GameObject loc = icon.transform.FindChildByName("locator").gameObject;
			loc.name += ((int)i);

			icon.transform.localRotation = Quaternion.identity;
			icon.transform.Rotate(new Vector3(0, 0, tempRot + halfAngle));
			tempRot += dividerDegrees;
		}

		SharedUtils.SetActive(prefabIcon, false);
		SharedUtils.SetActive(prefabDivider, false);
		// Collects every child named "locator" under this object, including the clones just
		// renamed.
		_locators = base.gameObject.transform.FindChildrenByName("locator");
		Rigidbody klink = klinker.GetComponent<Rigidbody>();
		wheel.useGravity = false;
		klink.useGravity = false;
		wheel.mass = massWheel;
		klink.mass = massKlicker;
		klinker.axis = _klinkerAxis;
		klinker.useSpring = true;
		JointSpring js = klinker.spring;
		js.spring = 10f;
		js.damper = .3f;
		klinker.spring = js;
		// Starts the wheel turned by klinkerEpsilon, so the klinker does not rest exactly on a
		// divider.
		wheel.transform.localEulerAngles = new Vector3(0, 0, klinkerEpsilon);
		initWheelZRot = wheel.transform.localRotation.z;

		foreach(KeyValuePair<Prize,float> entry in prizes) {
			// Keeps the centre angle of the winning slice; when chestToWin is null, a slice whose
			// chest failed to load also matches, and with no match the angle stays 0.
			if (entry.Key.chest == chestToWin) {
				rotationOfPrize = entry.Value;
			}
		}
		rotateTo *= 3f;
		System.Random r = new System.Random();
		// Picks a target within one slice of three turns, kept klinkerEpsilon from each edge. For
		// 8 pegs: Next(1064, 1095), giving 1064 to 1094, because the upper bound is exclusive.
		int random = r.Next((int)(rotateTo - halfAngle + klinkerEpsilon),(int)(rotateTo + halfAngle - klinkerEpsilon));
		rotateTo = (float) random;

		SharedUtils.SetActive(klinker.gameObject, true);
	}

	private void FixedUpdate() {
		Rigidbody wr = wheel.GetComponent<Rigidbody>();
		if (!_spinning) {
			// While idle, tracks the resting angle, which becomes the start of the eased spin.
			initWheelZRot = wheel.transform.localEulerAngles.z;
		} else {
			// t is taken before currentLerpTime advances, so the first step begins at the start
			// angle. Clamping to lerpTime lets t reach 1, and newZ then lands exactly on rotateTo,
			// which is what ends the spin.
			float t = currentLerpTime / lerpTime;
			t = Mathf.Sin(t * Mathf.PI * .5f); // ease out with sine
			currentLerpTime += Time.deltaTime;

			if (currentLerpTime > lerpTime) {
				currentLerpTime = lerpTime;
			}
			float newZ = Mathf.Lerp(initWheelZRot, rotateTo, t);
			wr.MoveRotation(Quaternion.Euler(0, 180, newZ));
			bool isDone = false;
				// The done check depends on direction: clockwise targets are above the start angle
				// and counter-clockwise targets are below it.
				if (cwRotation) {
					if(newZ >= rotateTo) {
						isDone = true;
					}
				} else {
					if(newZ <= rotateTo) {
						isDone = true;
					}
				}
			if (isDone) {
				Win();
				wr.freezeRotation = true;
				enabled = false;
			}
			return;
		}
		// In non-tactile mode the first click starts the spin straight away.
		if (Input.GetMouseButtonDown(0)) {
			if (!_tactile) {
				SetSpinning(true);
				return;
			}
			Vector3 centerPos = UI_HUD.hudCamera.WorldToScreenPoint(wheel.transform.position);
			Vector3 mousePos = Input.mousePosition - centerPos;
			// The cursor angle in degrees around the wheel's screen centre; atan2 returns values
			// from −180 to 180.
			angle = Mathf.Atan2(mousePos.y, mousePos.x) * Mathf.Rad2Deg;
			initialAngleOfMouse = angle;
			initialWheelRotation = wheel.transform.localEulerAngles.z;
			prevAngle = angle;
			wr.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		} else if (Input.GetMouseButton(0)) {
			if (!_tactile) {return;}
			wr.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			down = true;
			Vector3 mousePos = UI_HUD.hudCamera.WorldToScreenPoint(wheel.transform.position);
			mousePos = Input.mousePosition - mousePos;
			if(prevAngle != angle) {
				prevAngle = angle;
			}
			angle = Mathf.Atan2(mousePos.y, mousePos.x) * Mathf.Rad2Deg;
			Dbg.LogWarning("angle: " + angle);
			// Turns the wheel about −Z by how far the cursor has moved since the press, offset by
			// the wheel's angle at the press.
			wheel.transform.localRotation = Quaternion.AngleAxis(angle - initialAngleOfMouse - initialWheelRotation, new Vector3(0,0,-1f));
		}

		// Also catches a release that no up event reported, through the down flag set while
		// dragging.
		if (Input.GetMouseButtonUp(0) || (!Input.GetMouseButton(0) && down)) {
			if (!_tactile) {return;}
			Vector3 center = UI_HUD.hudCamera.WorldToScreenPoint(wheel.transform.position);
			Vector3 mousePos = Input.mousePosition - center;
			prevAngle = angle;
			angle = Mathf.Atan2(mousePos.y, mousePos.x) * Mathf.Rad2Deg; // in degrees
			// Handles a drag that crossed the ±180 seam by swapping the two angles.
			if (angle > 140 && prevAngle < -140) { // CCW fix for Opposite Angles
				Dbg.LogError("******************************************");
				float temp = angle;
				angle = prevAngle;
				prevAngle = temp;
			}
			// Rough release speed in degrees per second from the last frame's change in angle;
			// below 200 the release is ignored and the wheel locks.
			float omega = Mathf.Abs((Mathf.Abs(angle) - Mathf.Abs(prevAngle))/Time.deltaTime);
			Dbg.LogWarning("spin wheel, omega: " + omega + "\tangle: " + angle + "\tprev angle: " + prevAngle);
			if(omega > 200) {
				UI_Window_SpinWheel win = WindowManager.GetWindow("UI_Window_SpinWheel") as UI_Window_SpinWheel;
				if(win != null) {
					win.spinButton.isEnabled = false;
				}

				initWheelZRot = wheel.transform.localEulerAngles.z;
				// Falling atan2 angles mean clockwise motion. Example, counter-clockwise at omega
				// 500 with rotateTo 1070 and prize centre 22.5: 1070 − 720 = 350, then −350 − 22.5
				// − 90 = −462.5.
				if(prevAngle > angle) { // cw
					cwRotation = true;
					if(omega > 800) {
						rotateTo += degrees + degrees;
					} else if(omega > 400) {
						rotateTo += degrees;
					}
					rotateTo = rotateTo - rotationOfPrize - 90f;
				} else { // ccw
					cwRotation = false;
					if(omega > 800) {
						rotateTo -= degrees;
					} else if(omega > 400) {
						rotateTo -= degrees + degrees;
					} else {
						rotateTo -= degrees * 3f;
					}
					rotateTo = -rotateTo - rotationOfPrize - 90f;
				}
				_spinning = true;
			} else {
				// A slow release freezes the wheel and clears down, so a new drag can begin.
				wr.constraints = RigidbodyConstraints.FreezeAll;
				down = false;
			}
		}
	}

	/// <summary>
	/// Only waits for the given number of seconds, 1 by default.
	/// </summary>
	private IEnumerator HandleSpinComplete(float duration = 1f) {
		yield return new WaitForSeconds(duration);
	}

	private void Win() {
		SYBEVAN.instance.StartCoroutine(HandleSpinComplete());
	}

	public void SetSpinning(bool b) {
		UI_Window_SpinWheel win = WindowManager.GetWindow("UI_Window_SpinWheel") as UI_Window_SpinWheel;
		if(win) {
			win.spinButton.isEnabled = false;
		}
		cwRotation = false;
		// Each call negates and offsets the current rotateTo again. Example: 1070 with prize
		// centre 22.5 becomes −1182.5, reached counter-clockwise.
		rotateTo = -rotateTo - rotationOfPrize - 90f;
		_spinning = b;
	}
}
