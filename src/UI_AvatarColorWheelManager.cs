/*
 * Holds the avatar customizer, the actor and four color wheels. MStart replaces m_actor with the
 * avatar viewer's spawned player.
 */
using UnityEngine;
using FENSANOR.NGUI;

[ManagedBehaviourManager("WindowManager")]
public class UI_AvatarColorWheelManager : ManagedBehaviour
{

	public UI_AvatarCustomizer m_avatarCustomizer;
	public Actor m_actor;

	public UIColorWheel m_Color1;
	public UIColorWheel m_Color2;
	public UIColorWheel m_Eyes;
	public UIColorWheel m_Patterns;

	public override void MStart()
	{
		base.MStart();

		// Any actor assigned before MStart is overwritten here.
		m_actor = UI_AvatarViewer.instance.spawnedPlayer;
	}

	void SetColor_Avatar1(Color InColor)
	{

	}

	void SetColor_Avatar2(Color InColor)
	{

	}

	void SetColor_Eyes()
	{

	}

	void SetColor_Patterns(Color InColor)
	{

	}
}
