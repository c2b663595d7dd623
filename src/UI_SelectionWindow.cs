/*
 * A ring-menu picker for avatar eyes or patterns. MStart copies each ring button's texture into
 * m_selections, then waits on the SYBEVAN coroutine host until the avatar viewer and its info
 * exist before it selects index 0. Next/Prev wrap around the list, and the fixed-index button
 * handlers pick an index directly; every path ends in SetSelection. SetSelection syncs the ring
 * menu, updates the icon, plays the select tween and applies the bundle of the chart def with the
 * same index to the customizer. MUpdate hides the icon while the ring menu is open.
 */
using System.Collections;
using System.Collections.Generic;
using FENSANOR;
using FENSANOR.NGUI;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_SelectionWindow : ManagedBehaviour {

    public enum SelectionType { Eyes, Patterns, }
    public SelectionType selectionType;
    
    /// <summary>
    /// One index is used for this list, ringButtons and the chart defs, so entries must be in the
    /// same order as the ring buttons.
    /// </summary>
    public List<Texture> m_selections = new List<Texture>();
    public UITexture m_icon;

    public UIRingMenu ringMenu;
    public GameObject[] ringButtons;
    public UITexture[] ringButtonTextures;
    
    int m_currentSelection;
    public UITweener m_selectTween;

    /// <summary>
    /// Stays false until the first SetSelection that has an icon. This keeps the select tween from
    /// playing for the initial selection made by InitViewer.
    /// </summary>
    bool init = false;

    #region Base Methods

    public override void MStart() {
        base.MStart();
        
        // Same bounds as i < Length: one texture is appended per ring button texture, in array
        // order.
        for(int i = 0; i <= ringButtonTextures.Length - 1; i++){
            m_selections.Add( ringButtonTextures[i].mainTexture );
        }
        
        // Runs on the SYBEVAN coroutine host rather than this object.
        SYBEVAN.instance.StartCoroutine( InitViewer() );
    }
    
    IEnumerator InitViewer() {
        // Polls once per frame with no timeout; selection is not applied until both the viewer
        // instance and its avatarInfo are non-null.
        while(UI_AvatarViewer.instance == null || UI_AvatarViewer.instance.avatarInfo == null) {
            yield return null;
        }
        
        // Both selection types start at index 0.
        if(selectionType == SelectionType.Patterns) {
            m_currentSelection = 0;
            SetSelection( m_currentSelection );
        }
        if(selectionType == SelectionType.Eyes) {
            m_currentSelection = 0;
            SetSelection( m_currentSelection );
        }
    }

    public override void MUpdate() {
        base.MUpdate();
        
        if( ringMenu != null && m_icon != null) {
            if(ringMenu.IsOpen) {
                m_icon.gameObject.SetActiveUI( false );
            }else {
                m_icon.gameObject.SetActiveUI( true );
                
            }
        }
    }

    #endregion

    #region Base Calls

    public void BtnClicked_Next() {
        // Wraps forward. With 5 entries, index 4 becomes 0 and index 2 becomes 3.
        if(m_currentSelection >= m_selections.Count - 1) {
            m_currentSelection = 0;
        } else {
            m_currentSelection++;
        }
        SetSelection( m_currentSelection );
    }

    public void BtnClicked_Prev() {
        // Wraps backward. With 5 entries, index 0 becomes 4.
        if(m_currentSelection <= 0) {
            m_currentSelection = m_selections.Count - 1;
        } else {
            m_currentSelection--;
        }
        SetSelection( m_currentSelection );
    }

    #endregion
    
    #region Set & Select

    public void SetSelection( int inSelection ) {
        // inSelection must be a valid index into ringButtons, m_selections and the chart def table
        // alike.
        ringMenu.SetSelectionFromWindow( ringButtons[inSelection] );
        if(m_icon != null) {
            // A null texture leaves the previous icon in place, while the ring menu and the avatar
            // are still updated.
            if( m_selections[inSelection] != null ) {
                m_icon.mainTexture = m_selections[inSelection];
                m_icon.MakePixelPerfect();
            }
            
            // The tween plays only when the ring menu is closed and a selection has already been
            // made once.
            if( !ringMenu.IsOpen && init == true ) {
                m_selectTween.ResetToBeginning();
                m_selectTween.PlayForward();
            }
            
            // The stored index is updated only when m_icon is set. Without an icon, picks from the
            // numbered buttons do not move the position that Next/Prev start from.
            m_currentSelection = inSelection;
            init = true;
        }
        
        if(selectionType == SelectionType.Patterns) {
            // The def is looked up by the same index as the ring button, and only its bundleID
            // reaches the customizer.
            AvatarPatternDef avpd = ChartDataObject<AvatarPatternDef, AvatarPatternChartData>.GetDefWithIndex(inSelection);
            UI_AvatarCustomizer.instance.SetPattern( avpd.bundleID );
        }
        if(selectionType == SelectionType.Eyes) {
            AvatarEyeDef eyeDef = ChartDataObject<AvatarEyeDef, AvatarEyeChartData>.GetDefWithIndex(inSelection);
            UI_AvatarCustomizer.instance.SetEyes( eyeDef.bundleID );
        }
    }

    /// <summary>
    /// Each numbered handler only forwards its fixed index, 0 to 15, to SetSelection.
    /// </summary>
    public void BtnClicked_00() {
        SetSelection(0);
    }
    public void BtnClicked_01() {
        SetSelection(1);
    }
    public void BtnClicked_02() {
        SetSelection(2);
    }
    public void BtnClicked_03() {
        SetSelection(3);
    }
    public void BtnClicked_04() {
        SetSelection(4);
    }
    public void BtnClicked_05() {
        SetSelection(5);
    }
    public void BtnClicked_06() {
        SetSelection(6);
    }
    public void BtnClicked_07() {
        SetSelection(7);
    }
    public void BtnClicked_08() {
        SetSelection(8);
    }
    public void BtnClicked_09() {
        SetSelection(9);
    }
    public void BtnClicked_10() {
        SetSelection(10);
    }
    public void BtnClicked_11() {
        SetSelection(11);
    }
    public void BtnClicked_12() {
        SetSelection(12);
    }
    public void BtnClicked_13() {
        SetSelection(13);
    }
    public void BtnClicked_14() {
        SetSelection(14);
    }
    public void BtnClicked_15() {
        SetSelection(15);
    }

    #endregion

}
