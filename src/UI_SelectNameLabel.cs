/*
 * Drives one selectable name entry in a name-picking window. Setup caches the colours, the
 * selected scale, the owning window and both gendered renderings of a localized name, then shows
 * the male text in the default colour. ToggleSelected switches the label between its selected and
 * default look. Selecting also reports this label to the owning window and plays a tween group.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_SelectNameLabel : ManagedBehaviour {
    private UILabel _label;
    private Color _selectedColor;
    private Color _defaultColor;
    private Vector3 _selectedSize;
    private UI_SelectName _mainWindow;

    private string _maleText;
    private string _femaleText;

    public LocalizationDef LocalizedNameDef { get; private set; }
    public bool IsFemale { get; private set; }

    public void Setup( LocalizationDef inLocalizationDef, Color inDefaultColor, Color inSelectedColor, Vector3 inSelectedSize, UI_SelectName inWindow ) {
        LocalizedNameDef = inLocalizationDef;

        _label = GetComponent<UILabel>();
        _selectedColor = inSelectedColor;
        _defaultColor = inDefaultColor;
        _selectedSize = inSelectedSize;
        _mainWindow = inWindow;

        IsFemale = LocalizedNameDef.IsFemale;
        _maleText = LocalizedNameDef.GetAsMaleOrFemale( false );
        _femaleText = LocalizedNameDef.GetAsMaleOrFemale( true );
        // Setup always starts with the male rendering, even when IsFemale is true; a caller must
        // call UpdateLabel(true) to show the female text.
        UpdateLabel( false );
        _label.color = _defaultColor;
    }

    public void UpdateLabel( bool inFemale = false ) {
        var text = inFemale ? _femaleText : _maleText;
        // The GameObject name is set to the chosen text as well, and the visible text is then read
        // back from that name, so the two always match.
        _label.name = text;
        _label.text = _label.name;
    }

    public void ToggleSelected( bool inBool ) {
        if ( inBool ) {
            _label.color = _selectedColor;
            _label.transform.localScale = _selectedSize;
            _label.applyGradient = false;
            Select();
        }
        else {
            _label.color = _defaultColor;
            // Deselecting restores unit scale and re-enables the gradient, which undoes every
            // change the selected branch made.
            _label.transform.localScale = SharedUtils.One;
            _label.applyGradient = true;
        }
    }

    public void Select() {
        _mainWindow.SetSelectedName( this );
        gameObject.PlayTweenGroup(5, true, true);
    }

}
