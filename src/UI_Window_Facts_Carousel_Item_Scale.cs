/*
 * Switches one facts picture between normal size and enlarged. A click is ignored while the window
 * is animating, and otherwise it goes through the window's Scale so the label and both slots
 * change together.
 */
using UnityEngine;

public class UI_Window_Facts_Carousel_Item_Scale : ManagedBehaviour
{
	private bool isScaledUp = false;
	public bool IsScaledUp {get{return isScaledUp;}}

	public UI_Window_Facts window;

	public TweenScale tweenScale;

	public TweenPosition tweenPos;

	public UITexture background;

	public UISprite spriteBorder;

	public BoxCollider boxCollider;
	
	public float xEpsilon = .1f;
	
	public void CarouselItemClickHandler()
	{
		if (window.GetInAnimation())
		{
			return;
		}
		window.Scale();
	}
	
	public void ScaleHandler()
	{
		// Enlarging plays the scale tween forward, hides the background texture and shows the
		// border. Shrinking restores the background, plays the tween back and hides the border.
		if (!isScaledUp)
		{
			// play sound
			SingletonManagerBase<AudioManager>.instance.PlaySound("17115");// Sound Key: FactMagnifyInID
			isScaledUp = true;
			tweenScale.PlayForward();
			background.enabled = false;
			SharedUtils.SetActiveUI (spriteBorder.gameObject, true);
		}
		else
		{
			// play sound
			SingletonManagerBase<AudioManager>.instance.PlaySound("17114");// Sound Key: FactMagnifyOutID
			isScaledUp = false;
			background.enabled = true;
			tweenScale.PlayReverse();
			SharedUtils.SetActiveUI (spriteBorder.gameObject, false);
		}
	}
}
