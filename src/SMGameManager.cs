using UnityEngine;
using System.Collections;


public class SMGameManager : MiniGameBase 
{
    //Flavors of smoothies.
    public enum SMFlavor
    { 
        /// <summary>
        /// Values 0 to 3 index _fruitNames and must keep the same order; None marks that no choice
        /// has been made yet.
        /// </summary>
        SMFlavor_Strawberry 	= 0,
        SMFlavor_Orange,
        SMFlavor_Grape,
        SMFlavor_Banana,
        SMFlavor_None
    }
    
    public GameObject enjoyText;
    public GameObject closeButton;
    public SMUIManager uiManager;

	// ** Game logic code
	public GameObject smoothieMachineObject;
	public GameObject fruitHighlight;
    public GameObject smoothieSplash;
    public GameObject smoothieCup;

    //Prefabs for the fruit models. 
    public GameObject smGrape;
    public GameObject smBanana;
    public GameObject smStrawberry;
    public GameObject smOrange;

    public Camera cam;


    //Used for lookup up fruit meshes.
    private string[] _fruitNames = { "SM_Strawberry", "SM_Orange", "SM_Grape", "SM_Banana" };
    
    //Keep track of the falling fruit
    private GameObject[] _fallingFruits;
    private int _fallingFruitsIndex;
    
    //Store the number of fruits caught. 
    private int _fruitsCaught;

    //Store how long until the next fruit spawns. 
    private float _timer;

    //Store what flavor the player has decided.
    private SMFlavor _flavor;

    //Stop execution when true.
    public bool _gameFinished = false;

    //Helper for getting this game's game manager. 
    public static SMGameManager Instance
    {
        get
        {
            return (SMGameManager)MiniGameBase.instance;
        }
    }
    
    public override void MStart()
    {
        base.MStart();
        Init();        
    }
    
	//Sets the light color of the cup and fruit highlights based on the selected fruit. 
	public void setFlavor(SMFlavor flavor)
	{        
		_flavor = flavor;

		Color color;

		switch(flavor)
		{
			case SMFlavor.SMFlavor_Banana:
				// Highlights are only switched on here, never off, so this method expects to run
				// once per game.
				fruitHighlight.transform.Find("SM_Banana_Highlight").gameObject.SetActive(true);
				color = new Color(1.000f, 0.804f, 0.000f);
				break;
			case SMFlavor.SMFlavor_Grape:
				fruitHighlight.transform.Find("SM_Grape_Highlight").gameObject.SetActive(true);
				color = new Color(0.494f, 0.071f, 0.682f);
				break;
			case SMFlavor.SMFlavor_Orange:
				fruitHighlight.transform.Find("SM_Orange_Highlight").gameObject.SetActive(true);
				color = new Color(1.000f, 0.435f, 0.000f);
				break;
			case SMFlavor.SMFlavor_Strawberry:
				fruitHighlight.transform.Find("SM_Strawberry_Highlight").gameObject.SetActive(true);
				color = new Color(0.914f, 0.078f, 0.078f);
				break;
			default:
				fruitHighlight.transform.Find("SM_Strawberry_Highlight").gameObject.SetActive(true);
				color = new Color(1.000f, 0.000f, 0.000f);
				break;
		}


        // The cup has five fill meshes, Smoothie_01 to Smoothie_05, which matches the five catches
        // needed to win.
        for (int i = 1; i <= 5; i++)
        {
            Material material = smoothieCup.transform.Find("Smoothie").Find("Smoothie_0"+i)
                   .GetComponent<MeshRenderer>().material;
            material.color = color;
            
        }

		{
			smoothieSplash.GetComponent<ParticleSystem>().startColor = color;
			Transform splash = smoothieSplash.transform.Find("Goop");
			splash.GetComponent<ParticleSystem>().startColor = color;
		}
	}
    
    //Set up the game variables
    void Init()
    {
		enjoyText.SetActive(false);
        
        _flavor = SMFlavor.SMFlavor_None;

        // Ring buffer of at most 32 live fruits; the oldest is destroyed when its slot is reused.
        _fallingFruits = new GameObject[32];
        _fallingFruitsIndex = 0;

        ShowCloseButton();
        
        StartCoroutine(GameFlow());
    }

    IEnumerator GameFlow()
    {
        //Wait for the prefabs to be loaded in before continuing. 
        while(!LevelManager.mainSceneLoaded || !CoreBase<Core>.loaded)
            yield return null;

        yield return new WaitForSeconds(.5f);
        
        yield return new WaitForSeconds(.5f);
        
        //Star the game by asking the user to pick a flavor. 
        uiManager.showPickAFlavor();
        AudioManager.instance.PlaySound("21864");
        
        //Hold on while the user makes a decision
        while (_flavor == SMFlavor.SMFlavor_None)
        {
            yield return null;
        }
        

        // Captured before play so the emote records the chosen flavour.
        int[] choicesForEmote = new int[1] { (int)_flavor };

        //The user made a decition, close the question UI.
        uiManager.hidePickAFlavor();
        
        //Turn on the machine. The lights are nice to have. 
        smoothieMachineObject.transform.Find("Machine_Lights").gameObject.SetActive(true);
        smoothieMachineObject.transform.Find("Rays").gameObject.SetActive(true);
        
        yield return new WaitForSeconds(1.0f);
        
        uiManager.showFillYourCup(_flavor);
        
        AudioManager.instance.PlaySound("21863");
        
        yield return new WaitForSeconds(3.0f);
        
        uiManager.hideFillYourCup();
        //Okay, GO!
        yield return StartCoroutine(PlayGame());

        yield return new WaitForSeconds(1.0f);

        HideCloseButton();

		// First clear the win condition
		this.GameOver( EWinCondition.NOT_AVAILABLE );

		//Play the happy audio.
		AudioManager.instance.PlaySound("21819");
        
        
        yield return new WaitForSeconds(0.25f);
        enjoyText.SetActive(true);
		int emoteData = SharedUtils.GetIntFromPersistentEmoteIndices( choicesForEmote );
        SetPersistentEmote("21810", emoteData);

        yield return new WaitForSeconds(2.5f);
        
        ExitGame();        
    }

    public override void ExitGame ()
    {
        base.ExitGame ();
    }

    //Called by the trigger to hide fruit when it hits the tray.
	public void onFruitLand(GameObject fruit)
	{
       SharedUtils.SetActive(fruit, false);
    }

    //Called by the trigger that is caught by the cup. 
    public void onFruitCatch(string name)
    {

        // Catches after the cup is full are ignored.
        if (!_gameFinished)
        {
            //Check whether the caught fruit matches the chosen flavor.
            if (name.Contains(_fruitNames[(int)_flavor]))
            {
                //Increment the number of fruits caught.
                _fruitsCaught++;

                //Turn on the next smoothie mesh on the cup.
                SharedUtils.SetActive(smoothieCup.transform.Find("Smoothie").Find("Smoothie_0" + _fruitsCaught), true);
                AudioManager.instance.PlaySound("21817");
                if (_fruitsCaught == 5)
                {
                    _gameFinished = true;
                }
            }
            else
            {
                //A triggered failure, play the failure sounds, spawn the smoothe splash, decrease the number of ticks.
                //All juice all the time. 
                GameObject temp = SharedUtils.Instance(smoothieSplash) as GameObject;
                temp.SetActive(true);
                Vector3 position = temp.transform.position;
                position.x = smoothieCup.transform.position.x;
                temp.transform.position = position;

                // Never drops below 0; the mesh switched off is the one for the level just lost,
                // e.g. 3 falling to 2 hides Smoothie_03.
                _fruitsCaught = Mathf.Max(_fruitsCaught - 1, 0);
                SharedUtils.SetActive(smoothieCup.transform.Find("Smoothie").Find("Smoothie_0" + (_fruitsCaught +1)), false);
                AudioManager.instance.PlaySound("21818");
            }
        }
    }

    //Coroutine that supports the game. Called once the user's flavor has been decided.
    IEnumerator PlayGame()
    {
        //Set to false.
        _gameFinished = false;

        //Timer counts down to 0.
        _timer = 0.0f;

        //While the game is ongoing
        while (!_gameFinished)
        {
            Vector3 temp = smoothieCup.transform.position;

			if(Input.GetMouseButton(0))
            {
                Vector3 mousePos = Input.mousePosition;
				Vector3 cupPos = cam.WorldToScreenPoint(temp);
                mousePos.z = cupPos.z;
                mousePos = cam.ScreenToWorldPoint(mousePos);
                temp.x = mousePos.x;
            }

            //Clamp the position to makes sure the cup is always on screen.
            temp.x = Mathf.Clamp(temp.x, -1.5f, 1.5f);
            smoothieCup.transform.position = temp;

            //Reduce the timer by the time it takes to render the last frame.
            _timer -= Time.deltaTime;

            //If time is up, spawn a fruit! Note that this timer is independent from the rate at which fruit fall.
            if (_timer <= 0)
            {
                //Pick a random fruit to spawn. Values past the last fruit fall back to the required one.
                int fruitType = (int)(Random.value * 5);
                if (fruitType > 3)
                {
                    fruitType = (int)_flavor;
                }

                //Spawn the fruit! 
                spawnFruit((SMFlavor)fruitType);

                //Reset the timer to something more random.
                _timer = 0.5f + (Random.value * 0.5f);
            }
            yield return null;
        }
    }
    
    //Called to craft in a fruit that can be used to fill a cup! Yay!
    void spawnFruit(SMFlavor flavor)
    {
        GameObject temp;

        //Depending on the flavor type, use the appropriate mesh.
        switch (flavor)
        {
            case SMFlavor.SMFlavor_Banana:
                {
                    temp = SharedUtils.Instance(smBanana) as GameObject;
                    break;
                }        
            case SMFlavor.SMFlavor_Grape:
                {
                    temp = SharedUtils.Instance(smGrape) as GameObject;
                    break;
                }
            case SMFlavor.SMFlavor_Orange:
                {
                    temp = SharedUtils.Instance(smOrange) as GameObject;
                    break;
                }
            case SMFlavor.SMFlavor_Strawberry:
                {
                    temp = SharedUtils.Instance(smStrawberry) as GameObject;
                    break;
                }
            default:
                {
                    temp = SharedUtils.Instance(smStrawberry) as GameObject;
                    break;
                }
        }

        Vector3 position = temp.transform.position;

        //Spawn from the top of the machine.
        position.y = 4.0f;

        //Spawn randomly from left to right to get a staggered effect.
        position.x = (Random.value * 3) - (3.0f / 2.0f);


        //Update the fruits for removal.
        temp.transform.position = position;
        temp.SetActive(true);

        
        //Hold onto the reference for a while then delete it. 
        GameObject toDelete = _fallingFruits[_fallingFruitsIndex];

        // The slot still holds a fruit spawned 32 spawns ago, which is removed now.
        if (toDelete != null)
        {
            toDelete.SetActive(false);
            Destroy(toDelete);
        }
            
        _fallingFruits[_fallingFruitsIndex++] = temp;

        //Reset to the list to write from the start.
        if(_fallingFruitsIndex >= _fallingFruits.Length)
        {
            _fallingFruitsIndex = 0;
        }

        AudioManager.instance.PlaySound("21816");
    }

    
    //Handle the event when the user taps a button to close the game. 
    public void BtnClicked_TryClose()
    {
		ExitGame ();
    }

    //Hide the close button.
    public void HideCloseButton()
    {
        if (closeButton)
            closeButton.SetActive(false);
    }

    //Show the close button.
    public void ShowCloseButton()
    {
        if (closeButton)
            closeButton.SetActive(true);
    }

}
