/*
 * Drives an idle non-player avatar through a loop of random behaviour on the MonsterLove state
 * machine. Init enters Idle and, alongside, attaches one random accessory for each of six attach
 * points. Idle waits a few seconds and hands off to RandomAction, which either moves to a nearby
 * navmesh point through RunToNewPoint or plays an emote, action or chat line and returns to Idle.
 * The avatar field must be set before Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MonsterLove.StateMachine;
using UnityEngine;
using Vectrosity;


public class Actor_Dummy_StateMachine : StateBehaviour
{
	public Avatar_Dummy avatar;

	private enum DummyAIState {
		Idle,
		RunToNewPoint,
		RandomAction,
	}
	
	public Actor_Dummy_StateMachine() {

	}

	public void Init() {
		Initialize<DummyAIState>();
		ChangeState( DummyAIState.Idle );

		SYBEVAN.instance.StartCoroutine( AttachAccessories() );
	}

	private IEnumerator AttachAccessories() {
		List<Actor_Accessory_AttachPoint> attachPoints = new List<Actor_Accessory_AttachPoint>() {
			Actor_Accessory_AttachPoint.Face,
			Actor_Accessory_AttachPoint.Feet,
			Actor_Accessory_AttachPoint.Back,
			Actor_Accessory_AttachPoint.Head,
			Actor_Accessory_AttachPoint.Neck,
			Actor_Accessory_AttachPoint.Tail
		};

		for( var i = 0; i < attachPoints.Count; i++ ) {
			Actor_AttachedAccessory nAccessory = null;
			var accessoryInfo = new AvatarAccessoryInfo();
			// The def must hold a colorDefIDs entry of four IDs for each index below colors.Count,
			// since slots 0 to 3 are read.
			accessoryInfo.def = AvatarAccessoryChartData.GetRandomDefWithAttachPoint( attachPoints[i] );
			var accDef = accessoryInfo.def as AvatarAccessoryDef;
			int colorIndex = UnityEngine.Random.Range( 0, accDef.colors.Count );
			accessoryInfo.color1DefID = accDef.colorDefIDs[ colorIndex ][ 0 ];
			accessoryInfo.color2DefID = accDef.colorDefIDs[ colorIndex ][ 1 ];
			accessoryInfo.color3DefID = accDef.colorDefIDs[ colorIndex ][ 2 ];
			accessoryInfo.color4DefID = accDef.colorDefIDs[ colorIndex ][ 3 ];
			// Yielding here attaches accessories one at a time; nAccessory stays null unless the
			// callback delivers one.
			yield return SYBEVAN.instance.StartCoroutine( avatar.actor.AttachAccessoryWithInfo( accessoryInfo, (Actor_AttachedAccessory nAttachedAcc) => {
				nAccessory = nAttachedAcc;
			}, false ) );
			if( nAccessory != null ) {
				// A new random color index, independent of colorIndex above.
				nAccessory.SetColorFromIndex( UnityEngine.Random.Range( 0, nAccessory.def.colors.Count ) );
			}
		}
		avatar.actor.UpdateAttachedAccessoriesForCurrentMesh();
	}

	// Begin Idle state
	private IEnumerator Idle_Enter() {
		// Integer Range excludes its max, so the wait is 3, 4 or 5 seconds.
		yield return new WaitForSeconds( UnityEngine.Random.Range( 3, 6 ) );
		ChangeState( DummyAIState.RandomAction );
	}
	// End Idle state

	// Begin RandomAction state
	private void RandomAction_Enter() {
		// Gives 0 to 3, one value per case.
		switch( UnityEngine.Random.Range( 0, 4 ) ) {
			case 0:
				ChangeState( DummyAIState.RunToNewPoint );
				break;
			case 1:
				avatar.Emote( ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetRandomDef(), 0 );
				ChangeState( DummyAIState.Idle );
				break;
			case 2:
				avatar.PlayerAction( ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetRandomDef() );
				ChangeState( DummyAIState.Idle );
				break;
			case 3:
				var defIDs = ListChartData.GetListWithDefID( "2927" );
				var index = UnityEngine.Random.Range( 0, defIDs.Count );
				string defID = defIDs[ index ];
				// "A|B" splits into two alternatives and Range( 0, 2 ) picks one.
				string[] multipleTexts = LocalizationChartData.GetString( defID ).Split( '|' );
				index = UnityEngine.Random.Range( 0, multipleTexts.Length );
				string text = multipleTexts[ index ];
				avatar.Chat( text, ChatSeverity.None );
				ChangeState( DummyAIState.Idle );
				break;
		}
	}
	// End RandomAction state

	// Begin RunToNewPoint state
	private IEnumerator RunToNewPoint_Enter() {
		var randomPos = transform.position;

		randomPos = new Vector3( UnityEngine.Random.Range( -5f, 5f ) + randomPos.x, randomPos.y, UnityEngine.Random.Range( -5f, 5f ) + randomPos.z );

		NavMeshHit hit;
		// Snaps the target to the nearest navmesh point within 50 units, area mask 1.
		NavMesh.SamplePosition( randomPos, out hit, 50f, 1 );
		randomPos = hit.position;

		avatar.NavigateToPos( randomPos );

		// Without this delay a mover that has not started yet would pass the velocity check at
		// once.
		yield return new WaitForSeconds( 0.5f );

		while( avatar.Mover.VelocityMagnitude > 0.2f ) {
			yield return null;
		}

		ChangeState( DummyAIState.Idle );
	}
	// End RunToNewPoint state
}
