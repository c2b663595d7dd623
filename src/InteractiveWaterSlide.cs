/*
 * Subclasses Interactive without adding members, so all behaviour comes from the base class.
 */
using UnityEngine;

public class InteractiveWaterSlide : Interactive
{
};
