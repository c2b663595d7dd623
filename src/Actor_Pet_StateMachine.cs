/*
 * Drives a pet avatar that stays near its owner, on the MonsterLove state machine. Init enters
 * Idle and starts a coroutine that attaches one fixed accessory with a random color. Idle waits a
 * few seconds, then checks the owner's speed. A moving owner leads to Follow, which re-targets
 * beside the owner every frame until the owner slows. A still owner leads to WanderAroundOwner,
 * which sets one nearby target and returns to Idle without waiting for arrival.
 */
using System.Collections;
using System.Collections.Generic;
using MonsterLove.StateMachine;
using UnityEngine;
using Vectrosity;

public class Actor_Pet_StateMachine : StateBehaviour
{
	public Avatar_Pet avatar;

	private enum PetAIState {
		Idle,
		Follow,
		WanderAroundOwner,
	}
	
	public Actor_Pet_StateMachine() {

	}

	public void Init() {
		Initialize<PetAIState>();
		ChangeState( PetAIState.Idle );

		SYBEVAN.instance.StartCoroutine( AttachTestAccessories() );
	}

	private IEnumerator AttachTestAccessories() {
		Actor_AttachedAccessory nAccessory = null;
		var accessoryInfo = new AvatarAccessoryInfo();
		accessoryInfo.def = ChartDataObject<AvatarAccessoryDef,AvatarAccessoryChartData>.GetDefWithDefID( "27920", true );
		var accDef = accessoryInfo.def as AvatarAccessoryDef;
		int colorIndex = UnityEngine.Random.Range( 0, accDef.colors.Count );
		accessoryInfo.color1DefID = accDef.colorDefIDs[ colorIndex ][ 0 ];
		accessoryInfo.color2DefID = accDef.colorDefIDs[ colorIndex ][ 1 ];
		accessoryInfo.color3DefID = accDef.colorDefIDs[ colorIndex ][ 2 ];
		accessoryInfo.color4DefID = accDef.colorDefIDs[ colorIndex ][ 3 ];
		yield return SYBEVAN.instance.StartCoroutine( avatar.actor.AttachAccessoryWithInfo( accessoryInfo, (Actor_AttachedAccessory nAttachedAcc) => {
			nAccessory = nAttachedAcc;
		}, false ) );
		if( nAccessory != null ) {
			nAccessory.SetColorFromIndex( UnityEngine.Random.Range( 0, nAccessory.def.colors.Count ) );
		}
		avatar.actor.UpdateAttachedAccessoriesForCurrentMesh();
	}

	// Begin Idle state
	private IEnumerator Idle_Enter() {
		yield return new WaitForSeconds( UnityEngine.Random.Range( 3, 6 ) );
		// The entry threshold of 0.1 is below Follow's exit threshold of 0.3, so an owner moving
		// at 0.2 enters Follow and leaves it on its first update.
		if( avatar.ownerAvatar.Mover.VelocityMagnitude >= 0.1f ) {
			ChangeState( PetAIState.Follow );
		} else {
			ChangeState( PetAIState.WanderAroundOwner );
		}
	}
	// End Idle state

	// Begin WanderAroundOwner state
	private void WanderAroundOwner_Enter() {
		var randomPos = avatar.ownerAvatar.gameObject.transform.position;

		// Picks a point within 2 units of the owner on x and z, at the owner's height, before
		// snapping it to the navmesh.
		randomPos = new Vector3( UnityEngine.Random.Range( -2f, 2f ) + randomPos.x, randomPos.y, UnityEngine.Random.Range( -2f, 2f ) + randomPos.z );

		NavMeshHit hit;
		NavMesh.SamplePosition( randomPos, out hit, 50f, 1 );
		randomPos = hit.position;

		avatar.NavigateToPos( randomPos );

		ChangeState( PetAIState.Idle );
	}
	// End WanderAroundOwner state

	// Begin Follow state
	private void Follow_Update() {
		// Runs every frame in Follow, so the target shifts within 1 unit of the owner's current
		// position each frame.
		var randomPos = avatar.ownerAvatar.gameObject.transform.position;

		randomPos = new Vector3( UnityEngine.Random.Range( -1f, 1f ) + randomPos.x, randomPos.y, UnityEngine.Random.Range( -1f, 1f ) + randomPos.z );

		NavMeshHit hit;
		NavMesh.SamplePosition( randomPos, out hit, 50f, 1 );
		randomPos = hit.position;

		avatar.NavigateToPos( randomPos );

		if( avatar.ownerAvatar.Mover.VelocityMagnitude < 0.3f ) {
			ChangeState( PetAIState.Idle );
		}
	}
	// End Follow state
}
