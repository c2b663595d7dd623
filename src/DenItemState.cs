/*
 * Record of one den inventory slot: its definition and colour IDs, whether it is placed, and its
 * position and rotation. Constructors build it from vectors, from centi-unit shorts, or as an
 * empty slot. AddToServerResponse writes it in the same compact form, and IsDifferent compares two
 * records with a position tolerance.
 */
using System.Collections.Generic;
using UnityEngine;

public class DenItemState
{
	public const float DIST_CHECK = 0.1f;
	
	public string defID;
	
	public string color1DefID;
	
	public string color2DefID;
	
	public string color3DefID;
	
	public string color4DefID;
	
	public int invID;
	
	public bool inUse;
	
	public Vector3 position;
	
	public Vector3 rotation;

	public DenItemState(int inInvID, bool inInUse, string inDefID, string inColor1DefID, string inColor2DefID, string inColor3DefID, string inColor4DefID, Vector3 inPosition, Vector3 inRotation)
	{
		invID = inInvID;
		inUse = inInUse;
		defID = inDefID;
		color1DefID = inColor1DefID;
		color2DefID = inColor2DefID;
		color3DefID = inColor3DefID;
		color4DefID = inColor4DefID;
		position = inPosition;
		rotation = inRotation;
	}

	/// <summary>
	/// Takes positions in hundredths of a unit, as PositionFloatToShort produces.
	/// </summary>
	public DenItemState(int inInvID, bool inInUse, string inDefID, string inColor1DefID, string inColor2DefID, string inColor3DefID, string inColor4DefID, short inXPos, short inYPos, short inZPos, Vector3 inRotation)
	{
		invID = inInvID;
		inUse = inInUse;
		defID = inDefID;
		color1DefID = inColor1DefID;
		color2DefID = inColor2DefID;
		color3DefID = inColor3DefID;
		color4DefID = inColor4DefID;
		position = new Vector3(PositionShortToFloat(inXPos), PositionShortToFloat(inYPos), PositionShortToFloat(inZPos));
		rotation = inRotation;
	}

	public DenItemState(int inInvID)
	{
		invID = inInvID;
		inUse = false;
		defID = string.Empty;
		color1DefID = string.Empty;
		color2DefID = string.Empty;
		color3DefID = string.Empty;
		color4DefID = string.Empty;
		position = Vector3.zero;
		rotation = Vector3.zero;
	}

	/// <summary>
	/// Appends the slot as string fields: a placed item adds eight and an unused one three.
	/// </summary>
	public void AddToServerResponse(ref List<string> response)
	{
		response.Add("0");
		response.Add(invID.ToString());
		response.Add((!inUse) ? "0" : "1");
		if (inUse)
		{
			response.Add(PositionFloatToShort(position.x).ToString());
			response.Add(PositionFloatToShort(position.y).ToString());
			response.Add(PositionFloatToShort(position.z).ToString());
			response.Add(PackRotation(rotation).ToString());
			response.Add("off");
		}
	}

	/// <summary>
	/// Ignores IDs and colours; positions closer than DIST_CHECK (0.1) count as equal.
	/// </summary>
	public static bool IsDifferent(DenItemState inState1, DenItemState inState2)
	{
		if (inState1.inUse != inState2.inUse)
		{
			return true;
		}
		if (Vector3.Distance(inState1.position, inState2.position) >= DIST_CHECK)
		{
			return true;
		}
		if (inState1.rotation != inState2.rotation)
		{
			return true;
		}
		return false;
	}

	public static Vector3 UnpackRotation(int inRotation)
	{
		int x = Mathf.Clamp(inRotation & 0x1FF, 0, 359);
		int y = Mathf.Clamp((inRotation >> 9) & 0x1FF, 0, 359);
		int z = Mathf.Clamp((inRotation >> 18) & 0x1FF, 0, 359);
		return new Vector3(x, y, z);
	}

	/// <summary>
	/// Each angle is truncated to a whole degree, clamped to 0..359 and stored in 9 bits, with x in
	/// bits 0-8, y in 9-17 and z in 18-26. For (10, 90, 0), 90 &lt;&lt; 9 = 46080 and | 10 gives
	/// 46090, which UnpackRotation turns back into (10, 90, 0); negative angles become 0.
	/// </summary>
	public static int PackRotation(Vector3 inRotation)
	{
		int xDegrees = (int)Mathf.Clamp(inRotation.x, 0f, 359f);
		int yDegrees = (int)Mathf.Clamp(inRotation.y, 0f, 359f);
		int zDegrees = (int)Mathf.Clamp(inRotation.z, 0f, 359f);
		return (zDegrees << 18) | (yDegrees << 9) | xDegrees;
	}

	/// <summary>
	/// Scales by 100 and truncates, so 1.234 becomes 123 and reads back as 1.23; only positions
	/// within about ±327.67 fit a short.
	/// </summary>
	public static short PositionFloatToShort(float inFloat)
	{
		return (short)(inFloat * 100f);
	}

	public static float PositionShortToFloat(short inShort)
	{
		return (float)(int)inShort / 100f;
	}
}
