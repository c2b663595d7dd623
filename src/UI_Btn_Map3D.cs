/*
 * Drives land and building buttons on the 3D map window; Setup copies enums and level ID from a
 * UI_Btn_Map3D_Location and moves the name label and touch-timer group under that location's label
 * transform. Clicking an unselected land calls GoTo on the window and selects it. Each building
 * copies its parentLand's selection every frame, so it is clickable and labelled only while its
 * land is selected. ToggleGoIndicatorOn starts a countdown shown in spriteTimer; when it ends, or
 * a selected button is clicked during it, the level is teleported to and the window closes.
 */
using UnityEngine;



[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_Map3D : ManagedBehaviour
{
	/// <summary>
	/// Set only in Setup; LAND buttons take a separate path in most methods, and NONE hides the
	/// building icon.
	/// </summary>
	public UI_Window_Map3D.EButtonType enumButtonType { get; private set; }
	public UI_Window_Map3D.EBuildings enumBuildings { get; private set; }
	public UI_Window_Map3D.ELands enumLand { get; private set; }

	/// <summary>
	/// Tint targets for tweenColorSelected; colorUnselected depends on the calendar check in Setup.
	/// </summary>
	Color colorSelected;
	Color colorUnselected;
	public Transform transIcon;
	/// <summary>
	/// Local Y that Setup gives transIcon.
	/// </summary>
	public float iconHeight = 42f;
	/// <summary>
	/// Seconds a hold must last before TouchTimerExecute runs.
	/// </summary>
	private float touchTime = 1.75f; 

	/// <summary>
	/// Read from the parent object in Setup and may be null, so each use checks it first.
	/// </summary>
	TweenColor tweenColorSelected;
	/// <summary>
	/// Added to the parent by SetupClickScale, which runs only for non-LAND buttons, so it stays
	/// null for lands.
	/// </summary>
	TweenScale tweenScaleSelected;

	public Collider newCollider;
	public UILabel labelName;
	public UITexture textureBuildingType;
	/// <summary>
	/// Scale tween on the moved label; Setup disables it and MUpdate plays it.
	/// </summary>
	TweenScale tweenLabelLandName;
	public GameObject groupGo;

	/// <summary>
	/// Set by SetParentLand; building buttons mirror its isSelected every frame.
	/// </summary>
	public UI_Btn_Map3D parentLand { get; private set; }

	/// <summary>
	/// True from ToggleGoIndicatorOn until TapHoldCancel; the countdown and the click-to-teleport
	/// in BtnClicked only act while it is set.
	/// </summary>
	bool tapHold;
	/// <summary>
	/// Level handed to LevelManager.TeleportToLevel; copied from the location in Setup.
	/// </summary>
	string _levelID;

	/// <summary>
	/// Seconds left in the hold; -1 marks a cancelled timer, which the non-negative test in
	/// TouchTimerUpdate skips.
	/// </summary>
	private float touchTimer;

	public UISprite spriteTimer;
	public GameObject groupTouchTimer;

	/// <summary>
	/// Building buttons overwrite this each frame from parentLand; land buttons change it only
	/// through BtnClicked and MarkSelected.
	/// </summary>
	public bool isSelected = false;
	public GameObject groupBuildingSelected;

	/// <summary>
	/// The default label colours are captured near the end of Setup, so ToggleGoIndicatorOff can
	/// restore the date-dependent colour set there.
	/// </summary>
	Color colorLabelDefault_Gradient;
	Color colorLabelSelected_Gradient = SharedUtils.SetColor(0f, 181f, 255f);
	Color colorLabelDefault;
	Color colorLabelSelected = SharedUtils.SetColor(0f, 234f, 255f);

	
	/// <summary>
	/// Reads the static window instance on every access, so the button always refers to the current
	/// map window.
	/// </summary>
	private UI_Window_Map3D _mainWindow
	{
		get
		{
			return UI_Window_Map3D.instance;
		}
	}

	public override void MOnEnable()
	{
		base.MOnEnable();
		// Re-enabling resets a land to unselected with its go group hidden; buildings instead
		// reload their type icon.
		if ( enumButtonType == UI_Window_Map3D.EButtonType.LAND )
		{
			SharedUtils.SetActiveUI( groupGo, false );
			MarkSelected( false );
		}
		else
		{
			SetBuildingTypeIcon();
		}
	}

	// called from _mainWindow
	public void Setup( UI_Btn_Map3D_Location inLocation )
	{
		// Setup has to run before MUpdate can do useful work, since enumButtonType and parentLand
		// drive it.
		enumLand = inLocation.land;
		enumBuildings = inLocation.building;
		enumButtonType = inLocation.type;
		_levelID = inLocation.levelID;


		tweenColorSelected = transform.parent.GetComponent<TweenColor>();

		//Fix Label Name
		if (labelName != null && inLocation.transformBuildingName != null)
		{
			// The label is re-parented under the location's name transform with an identity local
			// transform and that transform's layer, so it renders where the location places it.
			// This happens only when both the label and the transform exist.
			labelName.transform.parent = inLocation.transformBuildingName;
			labelName.transform.localPosition = SharedUtils.Zero;
			labelName.transform.localRotation = SharedUtils.Identity;
			labelName.transform.localScale    = SharedUtils.One;
			labelName.gameObject.layer = inLocation.transformBuildingName.gameObject.layer;
			labelName.gameObject.name = "New Label Name";
			// teleport buton inside group label game object
			groupTouchTimer.transform.parent = inLocation.transformBuildingName;
		    // The touch-timer group is moved the same way, so the countdown sprite sits with the
		    // label.
		    groupTouchTimer.transform.localPosition = SharedUtils.Zero;
		    groupTouchTimer.transform.localRotation = SharedUtils.Identity;
		    groupTouchTimer.gameObject.layer = inLocation.transformBuildingName.gameObject.layer;

		    //The land scale is the default of the level, the building scale need more space
		    if (enumButtonType == UI_Window_Map3D.EButtonType.LAND)
		    {
		    	groupTouchTimer.transform.localScale = new Vector3(4f, 4f, 4f);
		    	// Land labels get a billboard aimed at the UICamera found under the window's tween
		    	// camera, and the label is turned 180 degrees about Y.
		    	UI_Btn_Map3D_Billboard setin = inLocation.transformBuildingName.gameObject.AddComponent<UI_Btn_Map3D_Billboard>();

		    	// For lands
		    	setin.uiCam = _mainWindow.tweenCam.gameObject.GetComponentInChildren<UICamera>();
		    	labelName.transform.localEulerAngles = new Vector3(0, 180, 0);
		    }
		    else
		    {
		    	groupTouchTimer.transform.localScale = new Vector3(6f, 6f, 6f);
		    }

			tweenLabelLandName = labelName.transform.GetComponent<TweenScale>();
			if (tweenLabelLandName)
			{
				// Kept disabled here; MUpdate plays it forward or backward each frame.
				tweenLabelLandName.enabled = false;
			}
		}

		// Runs before the icon setup and reads the window's customDateInfo for the label outline.
		SetLabelName();

		if ( enumButtonType != UI_Window_Map3D.EButtonType.LAND )
		{
			SetBuildingTypeIcon();
		}

		// The go group starts hidden; ToggleGoIndicatorOn shows it only for non-LAND buttons.
		SharedUtils.SetActiveUI( groupGo, false );
		
		if ( enumButtonType == UI_Window_Map3D.EButtonType.NONE )
		{
			ToggleTextureBuildingIcon( false );
		}

		// setup scaling for touch, on parent
		if ( enumButtonType != UI_Window_Map3D.EButtonType.LAND ) // parent buildings only
		{
			// Only buildings get the hover scale tween, so for lands tweenScaleSelected stays
			// null.
			SetupClickScale();
		}

		colorSelected = SharedUtils.SetColor(180f, 180f, 180f);
		// This single calendar check switches both the unselected tint and the label colour.
		bool dateInDef = SharedUtils.CalendarDateIsAvailable("26359" /* Def ID for _V-Day-Start CalendarDateDef */);
		if( dateInDef )
		{
			colorUnselected = SharedUtils.SetColor(110f, 96f, 122f);
			labelName.color = SharedUtils.SetColor(163f, 146f, 136f);
		}
		else
		{
			colorUnselected = Color.white;
			labelName.color = Color.white;
		}
		// The colour tween runs from colorUnselected forward to colorSelected, so Play(false)
		// returns the button to the unselected colour.
		if ( tweenColorSelected )
		{
			tweenColorSelected.from = colorUnselected;
			tweenColorSelected.to = colorSelected;
		}
		// This has an effect only if isSelected was already true, since MarkSelected ignores
		// unchanged values.
		MarkSelected( false );

		// save label color
		colorLabelDefault = labelName.color;
		// Captured after the date-dependent colour is set, so ToggleGoIndicatorOff restores that
		// colour rather than plain white.
		colorLabelDefault_Gradient = labelName.gradientBottom;

		// Icon height
		transIcon.localPosition = new Vector3( 0f,
		                                             iconHeight,
		                                           	 0f );

		// The object name is built from the enum names as land, building and type joined by " - ".
		name = enumLand.ToString() + " - " + enumBuildings.ToString() + " - " + enumButtonType.ToString();
	}

	// called from the _mainWindow
	public void SetParentLand( UI_Btn_Map3D inParentLand )
	{
		parentLand = inParentLand;
	}

	public override void MUpdate()
	{
		base.MUpdate();

		// Building buttons run the hold countdown, then copy parentLand.isSelected into their
		// collider, their selection state and their label visibility.
		if ( enumButtonType != UI_Window_Map3D.EButtonType.LAND ) // parent buildings only
		{
			TouchTimerUpdate();

			// get parent
			if ( parentLand == null ) // shouldn't happen
			{
				// Without a parent land, the button keeps its last collider and label state and
				// skips the icon group and label tween updates below.
				return;
			}

			// toggle clickability
			newCollider.enabled = parentLand.isSelected;
			MarkSelected(parentLand.isSelected);
			SharedUtils.SetActiveUI( labelName.gameObject, parentLand.isSelected );
		}
		else
		{
			// toggle label name
			SharedUtils.SetActiveUI( labelName.gameObject, true );
		}

		// toggle building go
		SharedUtils.SetActiveUI( groupBuildingSelected, isSelected && ( enumButtonType != UI_Window_Map3D.EButtonType.LAND ) );
		
		if ( labelName != null && _mainWindow != null && tweenLabelLandName != null )
		{
			// The land name tween plays forward while the window's desired location is anything
			// other than locations.All and this is a land button. Otherwise it plays backward, so
			// land labels change scale once a single place is targeted.
			tweenLabelLandName.Play( _mainWindow.desiredLoc != _mainWindow.locations.All && enumButtonType == UI_Window_Map3D.EButtonType.LAND );
		}
	}

	/// <summary>
	/// Acts only when the value changes; turning selection off plays the object's tween group in
	/// reverse.
	/// </summary>
	public void MarkSelected( bool inBool )
	{
		if ( isSelected != inBool )
		{
			isSelected = inBool;
			
			if ( isSelected == false )
			{
				// PlayTweenGroup will play 'from' parameter in tween color, thus re-enabling parent button
				UIUtils.PlayTweenGroup( gameObject,
				                        UIUtils.tweenDirections.REVERSE,
				                        true,
				                        true);
			}
		}
	}
	
	// called from ngui
	public void BtnClicked()
	{
		// For an unselected land this goes to it, plays a sound and selects it, while an
		// unselected building does nothing. For a selected button with a hold in progress, it
		// teleports at once instead of waiting for the countdown.
		if ( ! isSelected )
		{
			// select button to visit
			if ( enumButtonType == UI_Window_Map3D.EButtonType.LAND )
			{
				// go to level
				_mainWindow.GoTo( enumLand );
				
				// sound play!
				SingletonManagerBase<AudioManager>.instance.PlaySound("17680");

				// select this button
				MarkSelected( true );
			}
			// no else
		}
		else
		{
			if ( tapHold == true )
			{
				TouchTimerExecute();
			}
		}
	}

	/// <summary>
	/// Picks the icon texture from the window's building set by type; other types keep whatever
	/// texture was already there.
	/// </summary>
	public void SetBuildingTypeIcon()
	{
		if (textureBuildingType != null)
		{
			switch(enumButtonType)
			{
			case UI_Window_Map3D.EButtonType.DENITEMSTORE:
				textureBuildingType.mainTexture = _mainWindow.buildings.textureDenItemStore;
				break;
			case UI_Window_Map3D.EButtonType.CLOTHINGSTORE:
				textureBuildingType.mainTexture = _mainWindow.buildings.textureClothingStore;
				break;
			case UI_Window_Map3D.EButtonType.VIDEOS:
				textureBuildingType.mainTexture = _mainWindow.buildings.textureVideo;
				break;
			case UI_Window_Map3D.EButtonType.GAMES:
				textureBuildingType.mainTexture = _mainWindow.buildings.textureGames;
				break;
			case UI_Window_Map3D.EButtonType.DENSTORE:
				textureBuildingType.mainTexture = _mainWindow.buildings.textureDenStore;
				break;
			case UI_Window_Map3D.EButtonType.EBOOK:
				textureBuildingType.mainTexture = _mainWindow.buildings.textureEbook;
				break;
			default:
				break;
			}
			
			// keep aspect ratio confuses make pixel perfect
			textureBuildingType.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			// MakePixelPerfect sizes the widget to its texture while the aspect source is Free.
			// The source is then set to BasedOnWidth before the width is fixed at 180.
			textureBuildingType.MakePixelPerfect();
			textureBuildingType.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			textureBuildingType.width = 180; // max width
		}
	}

	/// <summary>
	/// Every customDateInfo entry whose calendar date is available sets the outline colour, so when
	/// several are available the last one in the array wins. The text then comes from localization
	/// by land or by building, and enum values without a case leave the text unchanged.
	/// </summary>
	void SetLabelName() 
	{
		// Search if is one of the special days
		for( int i = 0; i < _mainWindow.customDateInfo.Length; i++ )
		{
			UI_Window_Map3D.CustomDateInfo dateInfo = _mainWindow.customDateInfo[i];
			
			// show based on inventory dates
			bool shouldShow = SharedUtils.CalendarDateIsAvailable( dateInfo.calendarDefID );

			if(shouldShow)
			{
				labelName.effectColor = _mainWindow.customDateInfo[i].labelStrokeColor;
			}
		}

		if ( enumButtonType == UI_Window_Map3D.EButtonType.LAND )
		{
			if ( labelName != null )
			{
				switch(enumLand)
				{
				case UI_Window_Map3D.ELands.JAMAA:
					labelName.text = LocalizationChartData.GetString( "17543" );
					break;
				case UI_Window_Map3D.ELands.SERAPIAFOREST:
					labelName.text = LocalizationChartData.GetString( "17537" );
					break;
				case UI_Window_Map3D.ELands.ZIOS:
					labelName.text = LocalizationChartData.GetString( "17541" );
					break;
				case UI_Window_Map3D.ELands.CORALCANYONS:
					labelName.text = LocalizationChartData.GetString( "17545" );
					break;
				case UI_Window_Map3D.ELands.CRYSTALSANDS:
					labelName.text = LocalizationChartData.GetString( "17540" );
					break;
				case UI_Window_Map3D.ELands.SHIVEER:
					labelName.text = LocalizationChartData.GetString( "17544" );
					break;
				}
			}
		}
		else
		{
			if ( labelName != null ) // only for buildings
			{
				switch(enumBuildings)
				{
				
				// Jamaa
				case UI_Window_Map3D.EBuildings.JAMAA_CLUBGEOZ:
		    		labelName.text = LocalizationChartData.GetString( "17550" );
					break;
				case UI_Window_Map3D.EBuildings.JAMAA_STORE:
		    		labelName.text = LocalizationChartData.GetString( "17551" );
					break;
				case UI_Window_Map3D.EBuildings.JAMAA_PILLOWHUT:
					labelName.text = LocalizationChartData.GetString( "17547" );
					break;
				case UI_Window_Map3D.EBuildings.JAMAA_JAMMART:
					labelName.text = LocalizationChartData.GetString( "17548" );
					break;

				// Seraphia Forest
				case UI_Window_Map3D.EBuildings.SERAPIAFOREST_THEATER:
					labelName.text = LocalizationChartData.GetString( "17559" );
					break;
				
				// Zios
				case UI_Window_Map3D.EBuildings.ZIOS_BRADYSLAB:
					labelName.text = LocalizationChartData.GetString( "17558" );
					break;
				case UI_Window_Map3D.EBuildings.ZIOS_BRADYSTHEATER:
					labelName.text = LocalizationChartData.GetString( "17555" );
					break;
				case UI_Window_Map3D.EBuildings.ZIOS_CHAMBEROFKNOWLEDGE:
					labelName.text = LocalizationChartData.GetString( "17549" );
					break;
				
				// Crystal Sands
				case UI_Window_Map3D.EBuildings.CRYSTALSANDS_AQUARIUM:
					labelName.text = LocalizationChartData.GetString( "17554" );
					break;
				case UI_Window_Map3D.EBuildings.CRYSTALSANDS_FRUITSHACK:
					labelName.text = LocalizationChartData.GetString( "17553" );
					break;

				// Coral Canyons
				case UI_Window_Map3D.EBuildings.CORALCANYONS_ARTSTUDIO:
					labelName.text = LocalizationChartData.GetString( "17546" );
					break;
				case UI_Window_Map3D.EBuildings.CORALCANYONS_DENSTORE:
					labelName.text = LocalizationChartData.GetString( "17557" );
					break;

				// Shiveer
				case UI_Window_Map3D.EBuildings.SHIVEER_COCOAHUT:
					labelName.text = LocalizationChartData.GetString( "18170" );
					break;
				}
			}
		}
	}

	void TelportToLevel()
	{
		// Uses the level ID copied from the location in Setup.
		SingletonManagerBase<LevelManager>.instance.TeleportToLevel(_levelID,
		                                                            true,
		                                                            true);
	}

	public void ToggleGoIndicatorOn()
	{
		// sound play!
		SingletonManagerBase<AudioManager>.instance.PlaySound("17678");
		
		// Setting tapHold and resetting touchTimer to 1.75 lets TouchTimerUpdate count down. At
		// about 0.0167 s per frame the fill drops by roughly 0.01 each frame and reaches half
		// after about 0.875 s.
		tapHold = true;
		// start timer
		StartTouchTimer();
		
		bool yes = ( enumButtonType != UI_Window_Map3D.EButtonType.LAND );
		// The go group is shown only for buildings.
		SharedUtils.SetActiveUI( groupGo, yes );
		
		// Highlighted colours replace the label colours; ToggleGoIndicatorOff restores the ones
		// saved in Setup.
		labelName.color = colorLabelSelected;
		labelName.gradientBottom = colorLabelSelected_Gradient;

		if ( enumButtonType != UI_Window_Map3D.EButtonType.NONE || enumButtonType != UI_Window_Map3D.EButtonType.LAND )
		{
			ToggleTextureBuildingIcon( false );
		}
		
		// Both tweens play forward: the colour toward colorSelected and, for buildings, the scale
		// from 1 to 1.2.
		if ( tweenColorSelected )
		{
			tweenColorSelected.Play( true );
		}

		if ( tweenScaleSelected )
		{
			tweenScaleSelected.Play( true );
		}
	}

	public void ToggleGoIndicatorOff()
	{
		// sound play!
		SingletonManagerBase<AudioManager>.instance.PlaySound("17682");
		
		// CancelTouchTimer stops the countdown, and TapHoldCancel clears tapHold and reverses the
		// tween group only if a hold was active.
		CancelTouchTimer();
		TapHoldCancel();
		SharedUtils.SetActiveUI( groupGo, false );

		// Label color
		labelName.color = colorLabelDefault;
		labelName.gradientBottom = colorLabelDefault_Gradient;

		// Every type except NONE gets its icon back, and ToggleTextureBuildingIcon itself ignores
		// LAND.
		if ( enumButtonType != UI_Window_Map3D.EButtonType.NONE )
		{
			ToggleTextureBuildingIcon( true );
		}


		if ( tweenColorSelected )
		{
			tweenColorSelected.Play( false );
		}

		if ( tweenScaleSelected )
		{
			tweenScaleSelected.Play( false );
		}
	}

	private void ToggleTextureBuildingIcon( bool inBool )
	{
		// Toggles the icon's parent object rather than the texture, and never acts for LAND
		// buttons.
		if ( textureBuildingType != null && enumButtonType != UI_Window_Map3D.EButtonType.LAND )
		{
			SharedUtils.SetActiveUI( textureBuildingType.parent.gameObject, inBool );
		}
	}

	public void TapHoldCancel()
	{
		// The guard keeps the reverse tween from playing when no hold was in progress.
		if ( tapHold )
		{
			tapHold = false;
			UIUtils.PlayTweenGroup( gameObject,
			                        UIUtils.tweenDirections.REVERSE,
			                        true,
			                        true);
		}
	}

	// create, then disable, a scale tween to scale button on hover
	void SetupClickScale()
	{
		// new tween
		tweenScaleSelected = transform.parent.gameObject.AddComponent<TweenScale>();
		// The tween lives on the parent and starts disabled, so it runs only when
		// ToggleGoIndicatorOn or ToggleGoIndicatorOff call Play. It reuses this object's
		// TweenScale curve if one exists.
		tweenScaleSelected.duration = 0.25f;
		tweenScaleSelected.from = new Vector3(1f, 1f, 1f);
		tweenScaleSelected.to = new Vector3(1.2f, 1.2f, 1.2f);
		tweenScaleSelected.enabled = false;

		// use animation curve from parents tween component
		TweenScale parentTweenScale = gameObject.GetComponent<TweenScale>();
		if ( parentTweenScale )
		{
			tweenScaleSelected.animationCurve = parentTweenScale.animationCurve;
		}
	}


	// TIMER
	private void TouchTimerUpdate()
	{
		// Counts down only while a hold is active and not cancelled. For example, with 1.0 s left
		// the fill is 1.0/1.75 ≈ 0.57. Once the time reaches zero or below, TouchTimerExecute
		// runs.
		if ( tapHold && ( touchTimer >= 0f ) )
		{
			touchTimer -= Time.deltaTime;
			float pct = touchTimer / touchTime;
			spriteTimer.fillAmount = pct;

			// check for end
			if ( touchTimer <= 0f )
			{
				// execute tap
				TouchTimerExecute();
			}
		}
	}

	private void StartTouchTimer()
	{
		touchTimer = touchTime;
	}

	private void CancelTouchTimer()
	{
		// -1 fails the non-negative test in TouchTimerUpdate, so the countdown stops while tapHold
		// is left unchanged.
		touchTimer = -1f;
	}

	/// <summary>
	/// Teleports first, then closes the map window through _mainWindow.
	/// </summary>
	private void TouchTimerExecute()
	{
		TelportToLevel();
		_mainWindow.Close();
	}
}
