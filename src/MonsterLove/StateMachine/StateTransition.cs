using UnityEngine;

namespace MonsterLove.StateMachine
{
    /// <summary>
    /// Reason for the change of state.
    /// </summary>
    public enum StateTransition
    {
        /// <summary>
        /// Change of the state will overwrite immediately.
        /// </summary>
        Overwrite,
		/// <summary>
		/// The unsafe state will be queued up, but no callbacks will be executed.  Intended for buffering user input.
		/// Transitioning to a safe state with stateMachine.ChangeState() will execute the state change with no further delay.
		/// </summary>
		Safe
    }
}
