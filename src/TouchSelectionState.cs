/// <summary>
/// Selection states: None is listed last, so the default value is Rotating.
/// </summary>
public enum TouchSelectionState
{
    Rotating,
    Dragging,
    Holding,
    Selected,
    Hovering,
    None,
}
