/*
 * Runs a two-step cup pick. In SelectCup mode each entry of cups shows its own type in color 0,
 * and a Selected call records the cup and switches to SelectColor mode, which disables the cups'
 * colliders, fires the focus animation and plays the swap-color button tween. In color mode the
 * swap button cycles the chosen cup's color, and a second Selected call reports the cup and color
 * to HCMGameManager and flies the selector out. Restart undoes color mode and returns to cup
 * selection.
 */
using UnityEngine;

public class HCMCupSelector : MonoBehaviour
{
	public HCMCup[] cups;
    public UITweener swapColorButtonTween;

	private int _selectedCupIndex;
	private int _selectedCupColorIndex;
	private SelectMode _selectMode;
	private Animator _animator;

    private enum SelectMode
    {
        SelectCup,
        SelectColor
    }

	void Start()
	{
		_selectedCupIndex = 0;
		_selectedCupColorIndex = 0;
		ChangeSelectMode(SelectMode.SelectCup);
		_animator = GetComponent<Animator>();
	}

    private void ChangeSelectMode(SelectMode inMode)
    {
        _selectMode = inMode;

        if (_selectMode == SelectMode.SelectCup)
        {
            SetupSelectCupMode();
        }
        else
        {
            SetupSelectColorMode(_selectedCupIndex);
        }
    }

    /// <summary>
    /// Display cup i is set to type i, so the order of the cups array is the cup-type order.
    /// </summary>
    private void SetupSelectCupMode()
    {
        for (int i = 0; i < cups.Length; i++)
        {
            cups[i].cupType = i;
            cups[i].cupColorIndex = 0;
            cups[i].UpdateCupGraphics();
        }
    }

	private void SetupSelectColorMode(int inSelectedCupIndx)
    {
        for (int i = 0; i < cups.Length; i++)
        {
            BoxCollider boxCollider = cups[i].GetComponent<BoxCollider>();
            if (boxCollider)
            {
                boxCollider.enabled = false;
            }
        }

        SingletonManagerBase<AudioManager>.instance.PlaySound("1924");

		// Trigger names are 1-based: cup index 0 fires "Focus1" and index 2 fires "Focus3".
		string selectionWhoAnimatorTrigger = "Focus" + (inSelectedCupIndx + 1).ToString();
		if (_animator)
		{
			_animator.SetTrigger(selectionWhoAnimatorTrigger);
		}

	    if (swapColorButtonTween)
	    {
	        swapColorButtonTween.enabled = true;
            swapColorButtonTween.ResetToBeginning();
            swapColorButtonTween.PlayForward();
	    }
    }

    public void SelectionTweenDone()
    {
        
    }

    /// <summary>
    /// In cup mode only inCupIndex is used; in color mode only inColorIndex is used, and the cup
    /// comes from the earlier pick.
    /// </summary>
    public void Selected(int inCupIndex, int inColorIndex)
    {
        if (_selectMode == SelectMode.SelectCup)
        {
            _selectedCupIndex = inCupIndex;
            ChangeSelectMode(SelectMode.SelectColor);
        }
        else
        {
            _selectedCupColorIndex = inColorIndex;
            HCMGameManager gameManager = HCMGameManager.Instance;
            if (gameManager != null)
            {
                gameManager.CupSelected(_selectedCupIndex, _selectedCupColorIndex);
            }
            this.Hide();

            if (swapColorButtonTween)
            {
                swapColorButtonTween.PlayReverse();
            }
        }

        SingletonManagerBase<AudioManager>.instance.PlaySound("1933");
    }

    public void Show()
    {
        SingletonManagerBase<AudioManager>.instance.PlaySound("1926");
        if (_animator)
        {
            _animator.SetTrigger("FlyIn");
        }
    }

    public void Hide()
    {
        SingletonManagerBase<AudioManager>.instance.PlaySound("1932");
        if (_animator)
        {
            _animator.SetTrigger("FlyOut");
        }
    }

    public void Restart()
    {
        // The swap button tween is played forward only in color mode, so it is reversed only then.
        if (_selectMode == SelectMode.SelectColor)
        {
            if (swapColorButtonTween)
            {
                swapColorButtonTween.PlayReverse();
            }
        }

        for (int i = 0; i < cups.Length; i++)
        {
            BoxCollider boxCollider = cups[i].GetComponent<BoxCollider>();
            if (boxCollider)
            {
                boxCollider.enabled = true;
            }
        }

        _selectedCupColorIndex = 0;
        ChangeSelectMode(SelectMode.SelectCup);
    }

    public void OnSwapColorClicked()
    {
        cups[_selectedCupIndex].CycleCupColor();
        // Keeps the stored color in step with the cup, so OnSelectColorClicked reports the color
        // that is shown.
        _selectedCupColorIndex = cups[_selectedCupIndex].cupColorIndex;
    }

    public void OnSelectColorClicked()
    {
        Selected(_selectedCupIndex, _selectedCupColorIndex);
    }

    public int GetChoiceIndexForEmote()
    {
        // Flattens cup and color into one number using the color count of the first cup's first
        // type; for example, with 4 colors, cup 1 and color 2 give 1 * 4 + 2 = 6.
        return (_selectedCupIndex * cups[0].cups[0].cupColors.Length) + _selectedCupColorIndex;
    }
}
