/*
 * Tutorial step row. LoadEntry reads five strings, one per column, naming the target game object,
 * popup text and texture references, a highlight reference and the next tutorial.
 */
using System;

[Serializable]
public class TutorialDef : BaseDef
{
    public string GameObjectID;
    public string PopupLocalizationRef;
    public string PopupTextureRef;
    public string HighlightRef;
    public string NextTutorial;

    public TutorialDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();

        GameObjectID = LoadString("GameObjectID");
        PopupLocalizationRef = LoadString("PopupLocalizationRef");
        PopupTextureRef = LoadString("PopupTextureRef");
        HighlightRef = LoadString("HighlightRef");
        NextTutorial = LoadString("NextTutorial");
    }
}
