/*
 * Declares a network-controlled avatar type that adds no members to AvatarBase.
 */
using UnityEngine;


public class Avatar_Network : AvatarBase
{
};
