/*
 * Component that only holds a shop icon texture and has no behaviour.
 */
using UnityEngine;

public class DenMusic : MonoBehaviour
{
	public Texture2D shopIcon;
}
