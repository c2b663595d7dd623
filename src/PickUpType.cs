/*
 * The only pickup kind is GEM, at value 0, so it is also the default.
 */
using UnityEngine;

public enum PickUpType {

    GEM=0,
}
