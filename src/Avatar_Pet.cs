/*
 * A pet avatar that keeps a non-serialized reference to its owner avatar and initialises its own
 * state machine in Init.
 */
using UnityEngine;
using System;


public class Avatar_Pet : AvatarBase
{
	[NonSerialized] //don't auto serialize
	public AvatarBase ownerAvatar;
	
	public Actor_Pet_StateMachine stateMachine;
	
	///////////////////////////////////////////////
	// init methods
	///////////////////////////////////////////////
	
	protected override void Init()
	{
		stateMachine.Init();
	}
};
