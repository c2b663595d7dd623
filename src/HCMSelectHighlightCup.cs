/*
 * Cup version of the highlight. Instead of toggling a highlight object, it sets an outline width
 * on every child renderer's material, and alwaysOn keeps the outline shown. Selecting sends the
 * cup's type and colour index to the game manager's cup selector.
 */
using UnityEngine;

public class HCMSelectHighlightCup : HCMSelectHiglight
{
    private Renderer[] _renderers;
    private HCMCup _cup;

    [Range(0f, 0.03f)]
    public float outlineWidth = 0.005f;
    public bool alwaysOn;
    
    protected override void Start()
    {
        _game = (HCMGameManager)MiniGameBase.instance;
        
        _renderers = GetComponentsInChildren<Renderer>();
        _cup = GetComponent<HCMCup>();
        
        // Runs last because base.Start calls Highlight(false), which needs _renderers.
        base.Start();
    }
    
    protected override void Highlight(bool inOn)
    {
        _highlighted = inOn;
        
        // Before Start has filled the renderers, only the flag is updated.
        if (_renderers == null)
        {
            return;
        }
        
        float outline = (inOn || alwaysOn ? outlineWidth : 0f);
        for (int i=0; i<_renderers.Length; ++i)
        {
            _renderers[i].material.SetFloat("_Outline", outline);
        }
    }
    
    public override void Selected()
    {
        if (_cup)
        {
            _game.cupSelector.Selected(_cup.cupType, _cup.cupColorIndex);
        }
    }
}
