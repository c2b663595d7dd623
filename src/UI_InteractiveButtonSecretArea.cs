using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_InteractiveButtonSecretArea:UI_InteractiveButton
{
	public UITexture avatarIcon;

	private LevelGate _parentGate;
	private string _primaryID;
	private AvatarDef _primaryDef;

	public override void MAwake()
	{
		base.MAwake();

		_parentGate = GetComponentInParent<LevelGate>();
		// Only the first id in secretAvatarIds drives the icon and the alert text; a gate with an
		// empty list throws here.
		_primaryID = _parentGate.secretAvatarIds[0];
		_primaryDef = AvatarChartData.GetDefWithDefID(_primaryID);

		// check if it's not available
		bool isAvailable = true;
		if (_primaryDef != null && !string.IsNullOrEmpty(_primaryDef.calendarRef))
		{
			var calDef = CalendarChartData.GetDefWithDefID(_primaryDef.calendarRef);
			if (calDef != null && !calDef.isAvailable)
			{
				isAvailable = false;
			}
		}

		SharedUtils.SetActiveUI(gameObject, isAvailable);
		if (isAvailable)
		{
			SetIcon();
		}
	}

	public override bool AllowButtonTween()
	{
		// Decides whether the button tween plays; an obstacle stops tweening once the local avatar
		// is one it lets through.
		switch (_parentGate.type)
		{
		case LevelGateType.Teleport:
			return false;
		case LevelGateType.SecretAreaTeleport:
			return true;
		case LevelGateType.SecretAreaObstacle:
			return !_parentGate.IsLocalAValidSecretAvatar();
		default:
			return false;
		}
	}

	// for obstacle
	private void SetIcon()
	{
		// Runs on the shared SYBEVAN runner, so the wait continues even while this button is inactive
		// after MAwake hid it.
		SYBEVAN.instance.StartCoroutine(SetAvatarIcon());
	}

	// for obstacle
	private IEnumerator SetAvatarIcon()
	{
		// An icon already set on the texture is kept and no lookup is done.
		if (avatarIcon.mainTexture == null)
		{
			while (AvatarChartData.instance == null || ImageChartData.instance == null)
			{
				// wait until the chart data has finished loading
				yield return null;
			}

			if (_primaryDef == null)
			{
				_primaryDef = AvatarChartData.GetDefWithDefID(_primaryID);
			}

			// sanity check on our avatar def
			if (_primaryDef == null)
			{
				Dbg.LogError("Unable to find Avatar with ID: " + _primaryID);
				SharedUtils.SetActiveUI(gameObject, false);
				yield break;
			}

			ImageDef imageDef = ImageChartData.GetDefWithDefID(_primaryDef.iconDefID);
			if (imageDef == null)
			{
				Dbg.LogError("Unable to find Image with ID: " + _primaryDef.iconDefID);
				yield break;
			}

			SharedUtils.SetIconUsingImageDef(imageDef, avatarIcon);
		}
	}

	public override void BtnClicked()
	{
		base.BtnClicked();

		// acts differently based on it's Teleport or Obstacle
		if (_parentGate.IsLocalAValidSecretAvatar())
		{
			_parentGate.ExitToLevel();
		}
		else
		{
			// this is it's the Gate Obstacle with a different avatar on
			// so show alert
			
			string avatarName = LocalizationChartData.GetString(_primaryDef.localizedNameID);
			// Both strings take the avatar name as their {0} argument.
			string content = LocalizationChartData.GetString("19922");
			string formattedContent = string.Format(content, avatarName);
			string title = LocalizationChartData.GetString("19921");
			string formattedTitle = string.Format(title, avatarName);

			WindowManager.QueuePopupOK(formattedContent, formattedTitle);
		}
	}
}
