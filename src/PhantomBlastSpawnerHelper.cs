/*
 * Data holder; the teleporter reads helperTrans on its parent as its exit.
 */
using UnityEngine;

public class PhantomBlastSpawnerHelper : MonoBehaviour
{
	public Transform helperTrans;
	public int helperInt;
	public int helperFloat;
}
