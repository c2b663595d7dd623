/*
 * Simulates a click by sending OnClick to m_gameObect through Unity SendMessage.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_SimulateClick : ManagedBehaviour {
    public GameObject m_gameObect;

    public void Click() {
        m_gameObect.SendMessage( "OnClick" );
    }
}
