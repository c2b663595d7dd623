/*
 * Shared base for interactive scene objects; it adds nothing to ManagedBehaviour.
 */
using UnityEngine;

public class Interactive : ManagedBehaviour {
}
