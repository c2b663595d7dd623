/*
 * Base handler for the four minigame popup buttons; each receives the popup type, and all are
 * empty so subclasses override only the ones they need.
 */
using UnityEngine;

public class MiniGameUIActions : MonoBehaviour
{
    
    public virtual void ButtonGreen(MiniGamePopupType inType) { }

    public virtual void ButtonRed(MiniGamePopupType inType) { }

    public virtual void ButtonBlue(MiniGamePopupType inType) { }

    public virtual void ButtonX(MiniGamePopupType inType) { }
}
