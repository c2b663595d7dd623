using UnityEngine;

public class SMUIManager : MonoBehaviour 
{
    // **UI code
    public UIButton btn_exitGame;
    public GameObject popup_pickAFlavor;
    public GameObject grp_btn_banana;
    public GameObject grp_btn_strawberry;
    public GameObject grp_btn_orange;
    public GameObject grp_btn_grape;
    public UIButton btn_banana;
    public UIButton btn_strawberry;
    public UIButton btn_orange;
    public UIButton btn_grape;
    public GameObject popup_fillYourCupWith;
    public UIButton btn_closeFillCupPopup;
    public GameObject spr_banana;
    public GameObject spr_strawberry;
    public GameObject spr_orange;
    public GameObject spr_grape;
    public GameObject grp_currentFruitIcon;
    public GameObject icn_banana;
    public GameObject icn_strawberry;
    public GameObject icn_orange;
    public GameObject icn_grape;
    public UILabel label_pickAFlavor;
    public UILabel label_fillYourCup;
    public UILabel label_tiltDevice;
    public UILabel label_touchDevice;
    public GameObject grp_tiltDevice;
    public GameObject grp_touchDevice;
    public UILabel label_mistake;
    public UILabel label_correct;
    
    //Store the game manager reference.
    private SMGameManager _game;

    void Start()
    {
        _game = MiniGameBase.instance as SMGameManager;

        ResetUI();
    }

    //Set up the UI back to it's default state.
    public void ResetUI()
    {
        _game.HideCloseButton();
    }
    
    //Show the question pop up!
    public void showPickAFlavor()
	{
        SharedUtils.SetActiveUI(popup_pickAFlavor, true);
        UIUtils.PlayTweenGroup(gameObject, 2, true, true);
    }

    //Hide the question pop up!
    public void hidePickAFlavor()
	{
        SharedUtils.SetActiveUI(popup_pickAFlavor, false);
    }

    //Show the pop that has the icon, text, and model of the required fruit. 
    public void showFillYourCup(SMGameManager.SMFlavor flavor)
    {
        SharedUtils.SetActiveUI(grp_currentFruitIcon, true);
        SharedUtils.SetActiveUI(popup_fillYourCupWith, true);
        
        UIUtils.PlayTweenGroup(gameObject, 3, true, true);
        UIUtils.PlayTweenGroup(gameObject, 4, true, true);

        switch (flavor)
        {
            case SMGameManager.SMFlavor.SMFlavor_Banana:
            {
                SharedUtils.SetActive(spr_banana, true);
                SharedUtils.SetActive(icn_banana, true);
                break;
            }
            case SMGameManager.SMFlavor.SMFlavor_Grape:
            {
                SharedUtils.SetActive(spr_grape, true);
                SharedUtils.SetActive(icn_grape, true);
                break;
            }
            case SMGameManager.SMFlavor.SMFlavor_Strawberry:
            {
                SharedUtils.SetActive(spr_strawberry, true);
                SharedUtils.SetActive(icn_strawberry, true);
                break;
            }
            case SMGameManager.SMFlavor.SMFlavor_Orange:
            {
                SharedUtils.SetActive(spr_orange, true);
                SharedUtils.SetActive(icn_orange, true);
                break;
            }
        }
    }

    //Yay, got it! Time to play the game.
    public void hideFillYourCup()
    {
        SharedUtils.SetActiveUI(popup_fillYourCupWith, false);
    }

    //Handle a button click for a fruit. 
    public void onPickBanana()
    {
        _game.setFlavor(SMGameManager.SMFlavor.SMFlavor_Banana);
    }

    //Handle a button click for a fruit. 
    public void onPickStrawberry()
    {
        _game.setFlavor(SMGameManager.SMFlavor.SMFlavor_Strawberry);
    }

    //Handle a button click for a fruit. 
    public void onPickOrange()
    {
        _game.setFlavor(SMGameManager.SMFlavor.SMFlavor_Orange);
    }

    //Handle a button click for a fruit. 
    public void onPickGrape()
    {
        _game.setFlavor(SMGameManager.SMFlavor.SMFlavor_Grape);
    }

    

}
