/*
 * Serializable pairing of a named object with a position offset.
 */
using UnityEngine;

[System.Serializable]
public class Plushie 
{
	public string name;
	public GameObject obj;
	public Vector3 offset;
}
