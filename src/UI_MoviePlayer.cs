/*
 * Keeps a movie-player button turned toward the UI camera and starts the linked MoviePlayer when
 * clicked. Until Setup supplies the MoviePlayer, MUpdate returns early and does nothing.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_MoviePlayer : ManagedBehaviour 
{

	private MoviePlayer _moviePlayer;


	public void Setup(MoviePlayer inMoviePlayer)
	{
		_moviePlayer = inMoviePlayer;
	}


	public override void MUpdate()
	{
		base.MUpdate();

		if(_moviePlayer == null || PlayerCamera.instance.cachedCamera == null) return;

		UICamera ui_camera = UICamera.FindCameraForLayer(this.gameObject.layer);

		Vector3 ui_location = this.gameObject.transform.position;
		// Copying the camera's x into the button position removes the x part of the look
		// direction, so the button only tilts up or down toward the camera.
		ui_location.x = ui_camera.transform.position.x;

		Vector3 ui_direction = ui_camera.transform.position - ui_location;
		Quaternion ui_rotation = Quaternion.LookRotation(ui_direction);
		this.gameObject.transform.rotation = ui_rotation;


	}

	public void BtnClicked_MoviePlayer()
	{
	_moviePlayer.PlayMovie();
	SingletonManagerBase<AudioManager>.instance.PlaySound("1979");

	}

}
