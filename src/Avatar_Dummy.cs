/*
 * Dummy avatar whose Init hook starts its state machine.
 */
using UnityEngine;

public class Avatar_Dummy : AvatarBase
{
    public Actor_Dummy_StateMachine stateMachine;

    protected override void Init()
    {
        stateMachine.Init();
    }
}
