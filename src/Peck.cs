/*
 * Controls a character that starts invisible at zero scale, pops in with a particle burst, a sound
 * and a spawn animation, speaks through a styled chat bubble with audio, and can walk to a point.
 * MStart caches components, finds the effect and hides the character. So Appear should only be
 * called after MStart. While the look flag is set, MUpdate turns the character toward the local
 * player. DoChat sets the flag from its argument, and WalkToPosition clears it.
 */
using UnityEngine;
using System.Collections;

public class Peck : ManagedBehaviour
{
    private AvatarBase avatar; //Peck Avatar
    private Actor_Mover_World mover; //Movement Script
    private ParticleSystem appearParticle; //AJ FX for spawning in
    /// <summary>
    /// Used as the Slerp fraction times Time.deltaTime: at 60 fps, 4 × 0.0167 ≈ 0.067, so each
    /// frame closes about 7% of the remaining turn.
    /// </summary>
    private float turnSpeed = 4.0f;
    private bool lookAtPlayer = true;


    public override void MStart()
    {
        base.MStart();
        avatar = GetComponent<AvatarBase>();
        mover = GetComponent<Actor_Mover_World>();
        // The effect is looked up by scene object name, so that object must exist when MStart
        // runs.
        appearParticle = GameObject.Find("AJFX_PeckAppear").GetComponent<ParticleSystem>();
        // The coroutine runs on SYBEVAN.instance, so its life follows that object rather than this
        // one.
        SYBEVAN.instance.StartCoroutine(SetChatBubbleProperties());
        // Zero scale keeps the character unseen until AppearSequence sets scale back to one.
        Hide();
    }

    // Update is called once per frame
    public override void MUpdate()
    {
        base.MUpdate();
        if(lookAtPlayer)
        {
            DoFacePlayer();
        }
    }

    //Helper functions

    private void Hide()
    {
        transform.localScale = Vector3.zero;
    }


    //Peck Functions

    public void Appear()
    {
        StartCoroutine(AppearSequence());
    }

    IEnumerator AppearSequence()
    {
        if(AnalyticsManager.instance != null)
        {
            AnalyticsDef aDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22074");
            AnalyticsManager.instance.AJEvent(aDef);
        }

        // The effect is placed 0.25 units left of and 2 units above the character's pivot.
        appearParticle.transform.position = new Vector3(transform.position.x - 0.25f, transform.position.y + 2, transform.position.z);
        appearParticle.Play();

        //Delay between Objects
        yield return new WaitForSeconds(0.5f);

        AudioManager.instance.PlaySound("19708"); //Firework Sound, pop once to match particle.

        //Delay between Objects
        yield return new WaitForSeconds(0.5f);

        // The character becomes visible one second after the effect starts, and the sound plays at
        // the halfway mark.
        transform.localScale = Vector3.one; //Make Peck Visible
        avatar.actor.PlayAnim("Spawn");
    }

    public RuntimeAudioObject DoChat(string messageDefID, string audioDefID, bool lookAtPlayer = true )
    {
        avatar.actorUI.ShowChatBubble(LocalizationChartData.GetString(messageDefID), "Peck", UI_Actor.ChatBubbleType.Bubble, false);
        // With the default argument, the character faces the player again after a walk.
        TogglePlayerLookat(lookAtPlayer);
        return AudioManager.instance.PlaySound(audioDefID );
    }

    public void WalkToPosition(Vector3 targetPos)
    {
        mover.ForceWalk = true;
        mover.NavigateToPos(targetPos);
        // Facing stays off after the walk ends until DoChat or TogglePlayerLookat turns it back
        // on.
        TogglePlayerLookat(false);
    }

    public void TogglePlayerLookat(bool lookAt)
    {
        lookAtPlayer = lookAt;
    }

    public bool IsMoving()
    {
        // Callers can poll this to wait until a WalkToPosition route is finished.
        return mover.HasNavigationQueue();
    }

    private void DoFacePlayer()
    {
        if(Avatar_Local.instance != null)
        {
            Vector3 temp = Avatar_Local.instance.transform.position - this.transform.position;

            // Zeroing height keeps the turn to yaw only, so the character does not tilt toward a
            // player above or below it.
            temp.y = 0;

            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(temp), turnSpeed * Time.deltaTime);
        }
    }

    private IEnumerator SetChatBubbleProperties()
	{
        // This checks once per frame until actorUI has been assigned.
        while (avatar.actorUI == null)
			yield return null;
        avatar.actorUI.DisableNameBar();

        avatar.actorUI.labelChatBubbleUsername.text = "Peck";
        avatar.actorUI.labelChatBubbleUsername.color = SharedUtils.SetColor(255,255,255,255);
        avatar.actorUI.textureChatBubble.color = SharedUtils.SetColor(243, 153, 253, 255);
        avatar.actorUI.labelChatBubble.color = SharedUtils.SetColor(255, 255, 255, 255);

        // Raising the first child's UIPanel depth by one draws the bubble above panels that had
        // the old depth.
        avatar.actorUI.transform.GetChild(0).GetComponent<UIPanel>().depth++;
    }
}
