/*
 * An NGUI text field that takes its input from an on-screen keyboard manager instead of device
 * keys. KeyPress either inserts the key's string at the cursor or carries out a command: cursor
 * moves, backspace, delete, return, tab, emote or action windows, or close. Focus lives in
 * KeyboardManager.focusedInputField, and setting isFocused opens the keyboard or switches its
 * layout. Every edit goes through the text setter, which fires onChange. Update calls Init lazily
 * and then UpdateLabel each frame, which draws the caret through the label's PrintOverlay and
 * blinks it every half second.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

[AddComponentMenu ( "NGUI/UI/Input Field JALRINIA" )]


public class UIInputAJ : MonoBehaviour
{
    /// <summary>
    /// Set only after Init finds a label, so Init keeps retrying on each call while label is null.
    /// </summary>
    private bool _inited           = false;
    public  KeyboardType keyboardType;

    public KeyboardReturnType returnType;
    [RootSelector ( "Localization", "LocalizationChartData", false, true )]
    public string defaultTextDefID;

    public bool hideCharactersWithAsterisks;
    /// <summary>
    /// Zero or less means no limit. Otherwise it is the maximum length Insert will build up to:
    /// with a limit of 5, typing "xyz" after "abc" gives "abcxy".
    /// </summary>
    public int characterLimit;
    public UILabel label;

    /// <summary>
    /// Static, so it is shared by every instance; GetCharUnderMouse adds it to the index the label
    /// reports.
    /// </summary>
    protected   static    int            _drawStart;


    public  Color         activeTextColor = Color.white;
    public  Color         caretColor      = new Color ( 1f, 1f, 1f, 0.8f );
    public  List<EventDelegate> onSubmit  = new List<EventDelegate> ();
    public  List<EventDelegate> onChange  = new List<EventDelegate> ();

    string                _text           = string.Empty;
    string                _defaultText    = string.Empty;

    /// <summary>
    /// Can go stale when text shrinks; the cursorPos getter clamps it into [0, text.Length] on
    /// read.
    /// </summary>
    int         _cursorPos;

    public GameObject    selectOnTab;
    public GameObject    selectOnPrevTab;
    public GameObject    selectOnReturn;
    /// <summary>
    /// Built in Init from activeTextColor with alpha 0.35, and used only for the placeholder text.
    /// </summary>
    Color               _inactiveTextColor;

    string              _coloredText;

    /// <summary>
    /// Read from the label in Init; _pivot is the value RestoreLabelPivot and the SetPivotTo
    /// methods start from.
    /// </summary>
    [NonSerialized]
    protected         float       _position;
    [NonSerialized]
    protected         bool        _doInit     = true;
    [NonSerialized]
    protected       UIWidget.Pivot  _pivot;
    [NonSerialized]
    protected       Texture2D       _blankTex;
    /// <summary>
    /// RealTime timestamp of the next caret toggle; pushing it 0.5 s ahead keeps the caret solid
    /// right after a move or a focus change.
    /// </summary>
    [NonSerialized]
    protected           float       _nextBlink;
    [NonSerialized]
    protected           float       _lastAlpha;

    UITexture           _caret;

    /// <summary>
    /// Holds the firing instance only while onSubmit or onChange handlers run, so handlers can tell
    /// which field raised the event; a non-null value blocks nested firing.
    /// </summary>
    public  static    UIInputAJ     current = null;

    public  GameObject   clearInput;

    /// <summary>
    /// The getter clamps and writes the value back, so text "ab" with a stored 5 yields 2. The
    /// setter does not clamp; when focused it shows the caret and restarts the blink delay.
    /// </summary>
    public int cursorPos
    {
        get {
            if ( _cursorPos > text.Length )
                _cursorPos = text.Length;
            if ( _cursorPos <= 0 )
                _cursorPos = 0;

            return _cursorPos;
        }
        set {
            if ( _cursorPos != value )
            {
                _cursorPos = value;
                if ( isFocused )
                {
                    _caret.enabled  = true;
                    _nextBlink      = RealTime.time + 0.5f;
                }
            }
        }
    }

    /// <summary>
    /// Fires onChange only on a real change. An empty value also clears _coloredText so no stale
    /// coloured version is shown.
    /// </summary>
    public string text
    {
        get { return _text; }
        set
        {
            if ( _text != value )
            {
                _text   = value;
                if ( string.IsNullOrEmpty (_text) )
                {
                    _coloredText    = _text;
                }
                ExecuteOnChange ();
            }
        }
    }

    /// <summary>
    /// Masked text is one asterisk per character, so "abc" becomes "***"; caret placement uses this
    /// so it lines up with what is drawn.
    /// </summary>
    string cursorText
    {
        get
        {
            if ( hideCharactersWithAsterisks )
            {
                string  temp    = string.Empty;
                for ( int i = 0; i < _text.Length; i ++ )
                {
                    temp += "*";
                }
                return  temp;
            }
            else
            {
                return _text;
            }
        }
    }

    /// <summary>
    /// Masking takes priority, then an explicitly set coloured string, and finally the raw text.
    /// </summary>
    public string coloredText
    {
        get
        {
            if ( hideCharactersWithAsterisks )
            {
                return  cursorText;
            }
            else if ( string.IsNullOrEmpty ( _coloredText ) )
            {
                if ( string.IsNullOrEmpty ( _text ) )
                {
                    return  string.Empty;
                }
                else
                {
                    return  _text;
                }
            }
            else
            {
                return  _coloredText;
            }
        }
        set
        {
            if ( _coloredText != value )
            _coloredText    = value;
        }
    }

    /// <summary>
    /// Lazily creates a 2x2 white texture for the caret; Apply uploads the pixels. Cleanup destroys
    /// it, and the next read builds a new one.
    /// </summary>
    Texture2D blankTex
    {
        get
        {
            if ( _blankTex == null )
            {
                _blankTex   = new Texture2D ( 2, 2, TextureFormat.ARGB32, false );
                for ( int y = 0; y < 2; ++y )
                {
                    for ( int x = 0; x < 2; ++x )
                    {
                        _blankTex.SetPixel ( x, y, Color.white );
                    }
                }
                _blankTex.Apply ();
            }

            return  _blankTex;
        }
    }

    /// <summary>
    /// Public accessor that runs Init first, so values set before the first Update still see an
    /// initialised field.
    /// </summary>
    public string value
    {
        get
        {
            Init ();
            return text;
        }
        set
        {
            Init ();
            if ( text != value )
            {
                text    = value;
            }
        }
    }

    /// <summary>
    /// Derived only from the manager's single focused field, so at most one field is focused at a
    /// time.
    /// </summary>
    public bool isFocused
    {
        get
        {
            return  KeyboardManager.focusedInputField == this;
        }
        set
        {
            if ( value )
            {
                if ( KeyboardManager.focusedInputField != this )
                {
                    KeyboardManager.focusedInputField   = this;

                    // An already open keyboard is switched to this field's keyboardType; otherwise
                    // it is opened.
                    if ( KeyboardManager.instance.IsOpen )
                    {
                        KeyboardManager.instance.SwitchLayout ( keyboardType );
                    }
                    else
                    {
                        KeyboardManager.instance.Open ();
                    }

                    if ( _caret != null )
                        _caret.enabled = true;

                    _nextBlink  = RealTime.time + 0.5f;
                }
            }
            else if ( KeyboardManager.focusedInputField == this )
            {
                KeyboardManager.focusedInputField   = null;
                if ( _caret != null )
                    _caret.enabled                  = false;

                KeyboardManager.instance.Close ();
            }
        }
    }

    public  void    Init ()
    {
        if ( label == null )
        {
            Dbg.LogError (gameObject.name + " No label in Init");
            return;
        }

        if ( _inited )
            return;

        _inited     = true;

        // The caret is a UITexture child of the label, anchored to it at the same depth. It starts
        // hidden with its blink timer running.
        _caret              = NGUITools.AddWidget<UITexture> ( label.gameObject );
        _caret.name         = "Input Caret";
        _caret.mainTexture  = blankTex;
        _caret.fillGeometry = false;
        _caret.pivot        = label.pivot;
        _caret.SetAnchor    ( label.transform );
        _caret.enabled      = false;
        _caret.depth        = label.depth;
        _caret.color        = caretColor;
        _nextBlink          = RealTime.time + 0.5f;
        _lastAlpha          = label.finalAlpha;

        // Gradient is turned off and the colour is reset so activeTextColor and the placeholder
        // colour show unmodified.
        label.applyGradient                     = false;
        label.GetComponent<UIWidget> ().color   = Color.white;
        label.color                             = activeTextColor;

        _inactiveTextColor  = new Color ( activeTextColor.r,
                                          activeTextColor.g,
                                          activeTextColor.b,
                                          0.35f );
        if ( !string.IsNullOrEmpty ( defaultTextDefID ) )
        {
            _defaultText    = LocalizationChartData.GetString ( defaultTextDefID );
        }

        // Left alignment is required for this to work
        if ( label.alignment == NGUIText.Alignment.Justified )
        {
            label.alignment = NGUIText.Alignment.Left;
            Dbg.LogWarning ( "Input fields using labels with justified alignment are not supported at this time", this );
        }

        _pivot      = label.pivot;
        _position   = label.transform.localPosition.x;
        // Safe to call here because _inited is already true, so the nested Init returns at once.
        UpdateLabel ();
    }

    /// <summary>
    /// NGUI selection message. Selecting initialises the field and takes focus, while deselecting
    /// does nothing, so focus stays until changed through isFocused.
    /// </summary>
    protected virtual void OnSelect (bool inFocused)
    {
        if ( inFocused  )
        {
            OnSelectEvent ();
        }
        else
        {
            OnDeselectEvent ();
        }
    }
    protected void OnSelectEvent ()
    {
        Init ();
        isFocused = true;
    }

    protected void OnDeselectEvent ()
    {
    }

    /// <summary>
    /// cursorPos is already clamped, so the substrings stay in range: "hello" with cursor 2 splits
    /// into "he" and "llo".
    /// </summary>
    protected string    GetLeftText ()
    {
        return  string.IsNullOrEmpty ( text ) || cursorPos < 0 ?
                string.Empty : text.Substring ( 0, cursorPos );
    }

    protected string    GetRightText ()
    {
        return  string.IsNullOrEmpty ( text ) || cursorPos >= text.Length ?
                string.Empty : text.Substring ( cursorPos );
    }

    /// <summary>
    /// Removes the character before the cursor. "hello" at cursor 2 becomes "hllo" with cursor 1.
    /// At the end, "hello" at 5 becomes "hell", and the getter clamps the cursor to 4 instead of
    /// decrementing it.
    /// </summary>
    protected void  DoBackspace ()
    {
        if ( string.IsNullOrEmpty ( text ) || cursorPos == 0 )
            return;

        // Whether a character lies beyond the cursor
        bool    leftOfEnd   = cursorPos < text.Length;

        string  left        = GetLeftText ();
        left                = left.Substring ( 0, left.Length - 1 );

        string  right       = GetRightText ();

        text    = left + right;
        if ( leftOfEnd )
        {
            cursorPos--;
        }
    }

    /// <summary>
    /// Removes the character after the cursor and leaves the cursor alone: "hello" at cursor 2
    /// becomes "helo".
    /// </summary>
    protected void  DoDelete ()
    {
        if ( text.Length == 0 || cursorPos == text.Length )
            return;

        string  left    = GetLeftText    ();
        string  right   = GetRightText   ();

        right           = right.Substring ( 1, right.Length - 1 );

        text    = left + right;
    }

    public void MoveCursorLeft ()
    {
        cursorPos   = Mathf.Max ( 0, cursorPos - 1 );
    }

    public void MoveCursorRight ()
    {
        cursorPos = Mathf.Min ( text.Length, cursorPos + 1 );
    }

    /// <summary>
    /// Rebuilds the text as left part, accepted new characters, then right part, and places the
    /// cursor after the inserted characters.
    /// </summary>
    protected virtual void Insert ( string inText )
    {
        string  left   = GetLeftText ();
        string  right  = GetRightText ();

        int     endLength   = right.Length;
        StringBuilder   sb  = new StringBuilder ( left.Length + right.Length + inText.Length );
        sb.Append ( left );
        for ( int i = 0, imax = inText.Length; i < imax; ++i )
        {
            char c      = inText[i];

            // A space typed after "word " turns the earlier space into a period, so "hi " plus a
            // space gives "hi. ". This only applies when the character before that space is
            // neither punctuation nor a space. The check looks at the text left of the cursor, not
            // at characters already added in this call.
            if ( c == ' ' && left.Length > 1 && left[left.Length - 1] == ' ' )
            {
                string  check   = left[left.Length - 2].ToString ();

                if ( !( Regex.IsMatch ( check, "[\\p{P} ]" ) ) )
                {
                    sb[sb.Length - 1] = '.';
                }
            }
            // The limit counts the untouched right part too, so inserting in the middle cannot
            // push the total past the limit.
            if ( characterLimit > 0 && sb.Length + endLength >= characterLimit )
                break;
            // NUL characters are dropped.
            if ( c != 0 )
                sb.Append ( c );
        }

        // Taken before the right part is appended, so the cursor ends just after the inserted
        // characters.
        cursorPos   = sb.Length;

        for ( int i = 0, imax = right.Length; i < imax; ++i )
        {
            char c  = right[i];
            if ( c != 0 )
                sb.Append ( c );
        }

        text      = sb.ToString ();

        UpdateLabel ();
    }

    /// <summary>
    /// Puts the raw text in the label so character indices match real characters, then raycasts the
    /// current UICamera ray onto the label's plane. A miss yields 0, and the coloured text is
    /// restored afterwards.
    /// </summary>
    protected int GetCharUnderMouse ()
    {
        label.text      = text;
        Vector3[]   corners = label.worldCorners;
        Ray         ray     = UICamera.currentRay;
        var         plane   = new Plane ( corners[0], corners[1], corners[2] );
        float       dist;

        int closeChar   = plane.Raycast ( ray, out dist ) ?
                          _drawStart + label.GetCharacterIndexAtPosition ( ray.GetPoint ( dist ) ) : 0;

        label.text = coloredText;

        return  closeChar;
    }

    /// <summary>
    /// Only a press-down on a focused field with mouse or touch moves the cursor to the character
    /// under the pointer.
    /// </summary>
    protected virtual void OnPress ( bool isPressed )
    {
        if ( isPressed == false )
            return;

        if ( isFocused && label != null )
        {
            if ( UICamera.currentScheme     == UICamera.ControlScheme.Mouse ||
                 UICamera.currentScheme     == UICamera.ControlScheme.Touch )
            {
                cursorPos       = GetCharUnderMouse ();
            }
        }
    }

    void OnDisable ()
    {
        Cleanup ();
    }

    /// <summary>
    /// Runs on disable: hides the caret and destroys the blank texture. UpdateLabel reassigns
    /// blankTex to the caret, which creates a fresh texture when needed.
    /// </summary>
    protected  virtual    void  Cleanup ()
    {
        if ( _caret )
        {
            _caret.enabled  = false;
        }

        if ( _blankTex )
        {
            NGUITools.Destroy ( _blankTex );
            _blankTex  = null;
        }
    }

    /// <summary>
    /// Does nothing while inactive. Handlers are skipped if another field's event is mid-flight,
    /// and selection is cleared when no return target is set.
    /// </summary>
    public void Submit()
    {
        if ( NGUITools.GetActive ( this ) )
        {
            if ( (current == null) )
            {
                current     = this;
                EventDelegate.Execute(onSubmit);
                current = null;
            }

            if ( selectOnReturn == null )
                UICamera.selectedObject = null;
        }
    }

    /// <summary>
    /// A key that yields a string is inserted; a null string means the key is handled as a command.
    /// </summary>
    public void KeyPress (KeyboardKeyInfo inKeySetup, bool inShifted)
    {
        string  s  = null;

        s   = inKeySetup.GetString ( inShifted );

        if ( s != null )
            Insert ( s );
        else
        {
            switch ( inKeySetup.command )
            {
                case KeyboardKeyCommand.Left:
                    MoveCursorLeft ();
                    break;
                case KeyboardKeyCommand.Right:
                    MoveCursorRight ();
                    break;
                case KeyboardKeyCommand.Backspace:
                    DoBackspace ();
                    break;
                case KeyboardKeyCommand.Delete:
                    DoDelete ();
                    break;
                // Submits or inserts a newline depending on returnType, then moves selection to
                // selectOnReturn when one is set.
                case KeyboardKeyCommand.Return:
                    switch ( returnType )
                    {
                        case KeyboardReturnType.Submit:
                            Submit ();
                            break;
                        case KeyboardReturnType.NewLine:
                            Insert ( "\n" );
                            break;
                    }

                    if ( selectOnReturn != null )
                    {
                        UICamera.selectedObject = selectOnReturn;
                    }
                    break;
                case KeyboardKeyCommand.Tab:
                    if ( selectOnTab != null )
                    {
                        UICamera.selectedObject = selectOnTab;
                    }
                    break;
                case KeyboardKeyCommand.PrevTab:
                    if ( selectOnPrevTab != null )
                    {
                        UICamera.selectedObject = selectOnPrevTab;
                    }
                    break;
                // Toggles the emotes window: opens it from this key if closed, otherwise closes
                // it.
                case KeyboardKeyCommand.Emote:
                    FENSANOR.NGUI.UIWindow   w   = WindowManager.GetWindow ( "Window_Emotes" );
                    if ( w.IsOpen == false )
                    {
                        UI_Window_Emotes.OpenFromKeyboard ( inKeySetup );
                    }
                    else
                    {
                        WindowManager.CloseWindow ( "Window_Emotes", true );
                    }
                    break;
                case KeyboardKeyCommand.Action:
                    FENSANOR.NGUI.UIWindow   w2   = WindowManager.GetWindow ( "Window_Actions" );
                    if ( w2.IsOpen == false )
                    {
                        UI_Window_Actions.OpenFromKeyboard ( inKeySetup );
                    }
                    else
                    {
                        WindowManager.CloseWindow ( "Window_Actions", true );
                    }
                    break;
                // Closes the keyboard and both popup windows; focusedInputField is not cleared
                // here.
                case KeyboardKeyCommand.Close:
                    KeyboardManager.instance.Close ();
                    WindowManager.CloseWindow ( "Window_Actions", true );
                    WindowManager.CloseWindow ( "Window_Emotes", true );
                    break;
            }
        }
    }

    /// <summary>
    /// Init is retried each frame until a label exists; after that the label is redrawn every
    /// frame.
    /// </summary>
    public void Update ()
    {
        Init ();
        if ( !_inited )
            return;

        UpdateLabel ();

        if ( isFocused )
        {
            // Toggles the caret every 0.5 s while focused; an unfocused field always hides it.
            if ( _nextBlink < RealTime.time )
            {
                _nextBlink      = RealTime.time + 0.5f;
                _caret.enabled  = !_caret.enabled;
            }
        }
        else
        {
            _caret.enabled  = false;
        }
    }

    /// <summary>
    /// Unfocused with empty text and a placeholder, shows the placeholder in the dim colour;
    /// otherwise it shows the coloured text. When focused, the caret quad is laid out against
    /// cursorText so it matches masked characters, and then the label is switched back to the
    /// display text.
    /// </summary>
    public  void    UpdateLabel ()
    {
        Init ();
        if ( label == null )
        {
            Dbg.LogError ( gameObject.name + " No label" );
            return;
        }

        if ( !isFocused )
        {
            if ( string.IsNullOrEmpty ( text ) && !string.IsNullOrEmpty ( _defaultText ) )
            {
                label.color     = _inactiveTextColor;
                label.text      = _defaultText;
            }
            else
            {
                label.color     = activeTextColor;
                label.text      = coloredText;
            }

            return;
        }

        label.color     = activeTextColor;
        _caret.pivot    = label.pivot;
        _caret.mainTexture  = blankTex;
        _caret.MarkAsChanged ();

        label.text      = cursorText;

        label.PrintOverlay ( cursorPos, cursorPos, _caret.geometry, null, caretColor, caretColor );
        label.text  = coloredText;
    }

    /// <summary>
    /// Keeps the vertical part of the saved pivot and forces the horizontal part to the left, so a
    /// saved Center becomes Left.
    /// </summary>
    protected void SetPivotToLeft()
    {
        Vector2 p = NGUIMath.GetPivotOffset(_pivot);
        p.x = 0f;
        label.pivot = NGUIMath.GetPivot(p);
    }

    /// <summary>
    /// Same as SetPivotToLeft, but forces the horizontal part to the right, so Center becomes
    /// Right.
    /// </summary>
    protected void SetPivotToRight()
    {
        Vector2 p = NGUIMath.GetPivotOffset(_pivot);
        p.x = 1f;
        label.pivot = NGUIMath.GetPivot(p);
    }

    protected void RestoreLabelPivot()
    {
        if (label != null && label.pivot != _pivot)
        {
            label.pivot = _pivot;
        }
    }

    /// <summary>
    /// Skipped while any field's event is running or no valid delegate exists, so text changes made
    /// inside a handler do not re-fire onChange.
    /// </summary>
    protected void ExecuteOnChange()
    {
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

}
