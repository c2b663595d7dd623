/*
 * Panel for the first topping: a choice is ignored while the panel is hidden; otherwise it goes to
 * the game manager, if there is one, and the panel hides.
 */
using UnityEngine;

public class HCMPrimaryToppingSelector : HCMSelector<HCMPrimaryToppingSelector>
{
    public enum PrimaryToppingType
    {
        WhipCream,
        Marshmallow
    }

    public void Selected(PrimaryToppingType inType)
    {
        if (!IsShowing)
		{
			return;
		}
		
		HCMGameManager game = HCMGameManager.Instance;
        if (game)
        {
            game.Topping1Selected(inType);
        }
        
        Hide();
    }
}
