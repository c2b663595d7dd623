/*
 * Label in the item editor's sort carousel. ToggleSelected(true) recolours and enlarges the label,
 * drops its gradient and calls Select, which reports to the sort script; false restores colour,
 * unit scale and gradient.
 */
using FENSANOR.NGUI;
using UnityEngine;

public class UI_ItemEditor_SortButton : MonoBehaviour {
	
	private UnityEngine.Color defaultColor;
	private UnityEngine.Color selectedColor;
	private UnityEngine.Vector3 selectedSize;
	public UILabel label;
	private UI_ItemEditor_Sort sortScript;

	public void Setup(string inString, UnityEngine.Color inDefaultColor, UnityEngine.Color inSelectedColor, UnityEngine.Vector3 inSelectedSize, UI_Window_ItemEditor inItemEditor, UI_ItemEditor_Sort inSortScript){
		selectedColor = inSelectedColor;
		defaultColor = inDefaultColor;
		selectedSize = inSelectedSize;
		sortScript = inSortScript;
		// With a null string, the object keeps its name and the label keeps its text.
		if(inString!=null){
			name = inString;
			label.text = inString;
		}
		label.color = defaultColor;
	}

	public void ToggleSelected(bool inBool){
		if(inBool){
			label.color = selectedColor;
			label.transform.localScale = selectedSize;
			label.applyGradient = false;
			Select();
			Dbg.LogError("Sort by "+label.text);
		}else{
			label.color = defaultColor;
			label.transform.localScale = SharedUtils.One;
			label.applyGradient = true;
		}
	}

	public void Select(){
		sortScript.SetSelected(this);
		UIUtils.PlayTweenGroup(gameObject, 5 );
	}
}
