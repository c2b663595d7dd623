using UnityEngine;

/// <summary>
/// ShowFlashup has to run before the first Update that draws, because it caches _label and Update
/// reads its color.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UILabel_Flashup : MonoBehaviour
{
	//This ui label flashes up on the screen and then fades and animates its position using the speed specified in screenMovement

	//public vars
	public float			displayTime;
	public Vector3			screenMovement;
	public bool				autoDestruct;
	
	[Space(10)]
	public Camera			gameCamera; 
	public Camera			uiCamera;
	public UIRoot			uiRoot;
	public bool				followPosition;
	
	//private vars
	private float			_timer;
	private UILabel			_label;
	private Vector3			_localOffset = Vector3.zero;
	
	//World position for automatic flashup placement
	private Vector3			_worldPos = Vector3.zero;

	void OnEnable()
	{
		// The timer restarts each time the object is enabled, which is how ShowFlashup restarts
		// the animation.
		_timer = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		_timer += Time.deltaTime;
		if (_timer > displayTime)
		{
			if(autoDestruct)
			{
				// Once displayTime has passed, the label is either destroyed or deactivated.
				Destroy(this.gameObject);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		else
		{
			//Move the flashup screen
			_localOffset += screenMovement * Time.deltaTime;
			if(followPosition)
			{
				transform.localPosition = (GetScreenPos(_worldPos) + _localOffset);
			}
			else
			{
				transform.localPosition = _localOffset;
			}

			//Fade out the flashup
			float halfTime = displayTime * 0.5f;
			float alpha	   = 1.0f;
			// The label stays fully opaque for the first half of displayTime, then fades linearly
			// to zero. With displayTime 2 and the timer at 1.5, alpha is 0.5.
			if(_timer > halfTime)
			{
				alpha = 1 - ((_timer-halfTime)/halfTime);
			}
			
			UnityEngine.Color color = _label.color;
			color.a = alpha;
			_label.color = color;
		}
	}
	
	public void ShowFlashup( string inText )
	{
		if(_label == null)
		{
			_label = GetComponent<UILabel>();
		}
		_label.text = inText;

		if(followPosition)
		{
			// When following a world position the offset starts at zero, because the screen
			// position is added every frame. Otherwise the current local position becomes the base
			// offset.
			_localOffset = Vector3.zero;
		}
		else
		{
			_localOffset = transform.localPosition;
		}

		_timer = 0;
		gameObject.SetActive(true);
	}

	public void ShowFlashup( string inText, Vector3 inWorldPos)
	{
		_worldPos = inWorldPos;
		// When following, the world point is projected once here and again on every frame.
		transform.localPosition = GetScreenPos(_worldPos);

		ShowFlashup(inText);
	}

	public Vector3 GetScreenPos(Vector3 inWorldPos)
	{
		Vector3 viewPos = gameCamera.WorldToViewportPoint( inWorldPos );
		Vector3 newPos  = uiCamera.ViewportToScreenPoint ( viewPos );

		// Converts pixels to NGUI virtual units scaled to manualHeight, then shifts the result so
		// the screen centre is the origin. At a manualHeight of 720 on a 1440-pixel screen, res is
		// 0.5.
		float res = (float)uiRoot.manualHeight / (float)Screen.height;

		//This helps to correct the position based on screen resolution height changes
		float width = uiCamera.aspect * uiRoot.manualHeight;

		newPos.x = (newPos.x * res) - (width * 0.5f);
		newPos.y = (newPos.y * res) - (uiRoot.manualHeight * 0.5f);
		newPos.z = 0;

		return newPos;
	}
}
