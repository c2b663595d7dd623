/*
 * Holds one attached accessory: its definition data and up to five object slots (centered and four
 * corners), each with its own GameObject, Renderer and Transform. Every method repeats its work
 * for whichever slots are non-null, so a missing slot is simply skipped. Colors flow from
 * SetColorFromIndex or SetColorFromDefIDs into SetColor, which stores one of three channel colors
 * and then lets UpdateColors push all three to the children of each slot. SetQuality does the same
 * for the shader quality, SetProbeMultColor writes probe tint values, and Destroy passes each slot
 * object to Actor.SafeDestroy.
 */
using UnityEngine; 

// Final attached accessory class, containing all fields 
public class Actor_AttachedAccessory
{
	public AvatarAccessoryInfo info;
	public AvatarAccessoryDef def;
	public AvatarAccessoryOptions data;
	public AvatarAccessoryFootOptions footData;
	/// <summary>
	/// Records the last value given to SetQuality, including when no slot transforms exist yet.
	/// </summary>
	public QualityLevel _quality;
	
	// Our reference to any attached point 
	public Actor_Accessory_AttachPoint attachPoint;
	public bool disableEarLayer;
	
	/// <summary>
	/// Any of the five slots may be null; every method here checks each slot on its own before
	/// using it.
	/// </summary>
	public GameObject accObjCentered;
	public GameObject accObjFrontLeft;
	public GameObject accObjFrontRight;
	public GameObject accObjBackLeft;
	public GameObject accObjBackRight;
	public GameObject attachment;
	public GameObject setAttachment;
	
	/// <summary>
	/// Used only by SetProbeMultColor, and only when the Transform of the same slot is also set.
	/// </summary>
	public Renderer accRendererCentered;
	public Renderer accRendererFrontLeft;
	public Renderer accRendererFrontRight;
	public Renderer accRendererBackLeft;
	public Renderer accRendererBackRight;
	
	/// <summary>
	/// Each slot's Transform is the root whose children receive the channel colors and the quality
	/// setting.
	/// </summary>
	public Transform accTransCentered;
	public Transform accTransFrontLeft;
	public Transform accTransFrontRight;
	public Transform accTransBackLeft;
	public Transform accTransBackRight;
	
	/// <summary>
	/// The three channel colors are kept here so that UpdateColors can reapply all of them
	/// together.
	/// </summary>
	public Color colorRed;
	public Color colorGreen;
	public Color colorBlue;
	
	//-------------------------------------------
	// SetActive
	//-------------------------------------------
	public void SetActive(bool inActive)
	{
		// Unity's bool conversion on an Object is false for both null and destroyed objects, so
		// those slots are skipped.
		if (accObjCentered) accObjCentered.SetActive(inActive);
		if (accObjFrontLeft) accObjFrontLeft.SetActive(inActive);
		if (accObjFrontRight) accObjFrontRight.SetActive(inActive);
		if (accObjBackLeft) accObjBackLeft.SetActive(inActive);
		if (accObjBackRight) accObjBackRight.SetActive(inActive);
	}
		
	//-------------------------------------------
	//-------------------------------------------
	public void Destroy()
	{
		// Only the five slot objects are passed here; attachment and setAttachment are not.
		Actor.SafeDestroy(accObjCentered);
		Actor.SafeDestroy(accObjFrontLeft);
		Actor.SafeDestroy(accObjFrontRight);
		Actor.SafeDestroy(accObjBackLeft);
		Actor.SafeDestroy(accObjBackRight);
	}
	
	//-------------------------------------------
	//-------------------------------------------
	public void SetColorFromIndex(int inIndex)
	{
		// The index must fall inside def.colors. For example, with 4 entries, index 4 fails
		// because Count (4) <= 4, so an error is logged and no color changes.
		if (def.colors == null || inIndex < 0 || def.colors.Count <= inIndex )
		{
			Dbg.LogError("Accessory " + def.defName + " attempted to set invalid color index: " + inIndex);
			return;
		}
		
		// Each entry must hold at least three colors, applied in order to red, green and blue.
		// Each SetColor call may run UpdateColors, so all slots can be recolored three times.
		SetColor(0, def.colors[inIndex][0]);
		SetColor(1, def.colors[inIndex][1]);
		SetColor(2, def.colors[inIndex][2]);
	}
	
	public void SetColorFromDefIDs(string color1DefID, string color2DefID, string color3DefID, string color4DefID)
	{
		// Each ID is looked up in ColorChartData, and its primaryColor goes to channels 0, 1 and 2
		// in turn.
		SetColor(0, ColorChartData.GetDefWithDefID(color1DefID, true).primaryColor);
		SetColor(1, ColorChartData.GetDefWithDefID(color2DefID, true).primaryColor);
		SetColor(2, ColorChartData.GetDefWithDefID(color3DefID, true).primaryColor);
	}
	
	//-------------------------------------------
	//-------------------------------------------
	public void SetColor(int inID, Color inColor)
	{
		// Any ID outside 0–2 returns at once, leaving all three channels unchanged.
		if (inID > 2 || inID < 0)
		{
			return;
		}
		
		switch (inID)
		{
		case 0: colorRed = inColor; break;
		case 1: colorGreen = inColor; break;
		case 2: colorBlue = inColor; break;
		}

		// With no slot Transform set, the color is only stored, and it reaches the children at the
		// next UpdateColors call.
		if (accTransCentered != null || 
		    accTransFrontLeft != null || 
		    accTransFrontRight != null || 
		    accTransBackLeft != null || 
		    accTransBackRight != null)
			UpdateColors();
	}
	
	//-------------------------------------------
	//-------------------------------------------
	public void SetProbeMultColor(Color? inMult, Color? inAdd = null)
	{
		// A null argument leaves that shader property as it is, so passing null for both does
		// nothing. A slot is handled only when both its Transform and Renderer exist.
		if (accTransCentered != null && accRendererCentered != null)
		{
			for (int i = 0; i < accRendererCentered.sharedMaterials.Length; ++i)
			{
				// Unity's sharedMaterials are the material assets themselves, so these values also
				// affect every other renderer that uses the same materials.
				Material accMaterial = accRendererCentered.sharedMaterials[i];
				if (inMult != null)
				{
					accMaterial.SetColor("_ProbeColorMult", inMult.Value);
				}
				if(inAdd != null)
				{
					accMaterial.SetColor("_ProbeColorAdd", inAdd.Value);
				}
			}
		}
		
		if (accTransFrontLeft != null && accRendererFrontLeft != null)
		{
			for (int i = 0; i < accRendererFrontLeft.sharedMaterials.Length; ++i)
			{
				Material accMaterial = accRendererFrontLeft.sharedMaterials[i];
				if (inMult != null)
				{
					accMaterial.SetColor("_ProbeColorMult", inMult.Value);
				}
				if(inAdd != null)
				{
					accMaterial.SetColor("_ProbeColorAdd", inAdd.Value);
				}
			}
		}

		if (accTransFrontRight != null && accRendererFrontRight != null)
		{
			for (int i = 0; i < accRendererFrontRight.sharedMaterials.Length; ++i)
			{
				Material accMaterial = accRendererFrontRight.sharedMaterials[i];
				if (inMult != null)
				{
					accMaterial.SetColor("_ProbeColorMult", inMult.Value);
				}
				if(inAdd != null)
				{
					accMaterial.SetColor("_ProbeColorAdd", inAdd.Value);
				}
			}
		}

		if (accTransBackLeft != null && accRendererBackLeft != null)
		{
			for (int i = 0; i < accRendererBackLeft.sharedMaterials.Length; ++i)
			{
				Material accMaterial = accRendererBackLeft.sharedMaterials[i];
				if (inMult != null)
				{
					accMaterial.SetColor("_ProbeColorMult", inMult.Value);
				}
				if(inAdd != null)
				{
					accMaterial.SetColor("_ProbeColorAdd", inAdd.Value);
				}
			}
		}

		if (accTransBackRight != null && accRendererBackRight != null)
		{
			for (int i = 0; i < accRendererBackRight.sharedMaterials.Length; ++i)
			{
				Material accMaterial = accRendererBackRight.sharedMaterials[i];
				if (inMult != null)
				{
					accMaterial.SetColor("_ProbeColorMult", inMult.Value);
				}
				if(inAdd != null)
				{
					accMaterial.SetColor("_ProbeColorAdd", inAdd.Value);
				}
			}
		}
	}
	
	//-------------------------------------------
	//-------------------------------------------
	public void UpdateColors()
	{
		// All three channels are written every time, not just the one that changed, so the stored
		// fields are the source of truth.
		if (accTransCentered != null)
		{
			accTransCentered.SetAllChildColors("_RedColor", colorRed, false);
			accTransCentered.SetAllChildColors("_GreenColor", colorGreen, false);
			accTransCentered.SetAllChildColors("_BlueColor", colorBlue, false);
		}
		
		if (accTransFrontLeft != null)
		{
			accTransFrontLeft.SetAllChildColors("_RedColor", colorRed, false);
			accTransFrontLeft.SetAllChildColors("_GreenColor", colorGreen, false);
			accTransFrontLeft.SetAllChildColors("_BlueColor", colorBlue, false);
		}

		if (accTransFrontRight != null)
		{
			accTransFrontRight.SetAllChildColors("_RedColor", colorRed, false);
			accTransFrontRight.SetAllChildColors("_GreenColor", colorGreen, false);
			accTransFrontRight.SetAllChildColors("_BlueColor", colorBlue, false);
		}

		if (accTransBackLeft != null)
		{
			accTransBackLeft.SetAllChildColors("_RedColor", colorRed, false);
			accTransBackLeft.SetAllChildColors("_GreenColor", colorGreen, false);
			accTransBackLeft.SetAllChildColors("_BlueColor", colorBlue, false);
		}

		if (accTransBackRight != null)
		{
			accTransBackRight.SetAllChildColors("_RedColor", colorRed, false);
			accTransBackRight.SetAllChildColors("_GreenColor", colorGreen, false);
			accTransBackRight.SetAllChildColors("_BlueColor", colorBlue, false);
		}
	}


	
	//-------------------------------------------
	//-------------------------------------------
	public void SetQuality(QualityLevel inQuality)
	{
		// The quality is stored before the slot checks, so it is kept even when no slot exists.
		_quality = inQuality;

		if (accTransCentered != null)
		{
			// For each slot, the quality is applied to its children first, then
			// SetAllChildMultiShaderDirty(false) is called on the same slot.
			accTransCentered.SetAllChildMultiShaderQuality(inQuality);
			accTransCentered.SetAllChildMultiShaderDirty(false);
		}
		
		if (accTransFrontLeft != null)
		{
			accTransFrontLeft.SetAllChildMultiShaderQuality(inQuality);
			accTransFrontLeft.SetAllChildMultiShaderDirty(false);
		}

		if (accTransFrontRight != null)
		{
			accTransFrontRight.SetAllChildMultiShaderQuality(inQuality);
			accTransFrontRight.SetAllChildMultiShaderDirty(false);
		}

		if (accTransBackLeft != null)
		{
			accTransBackLeft.SetAllChildMultiShaderQuality(inQuality);
			accTransBackLeft.SetAllChildMultiShaderDirty(false);
		}

		if (accTransBackRight != null)
		{
			accTransBackRight.SetAllChildMultiShaderQuality(inQuality);
			accTransBackRight.SetAllChildMultiShaderDirty(false);
		}
	}
}
