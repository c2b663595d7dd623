/*
 * Counts, each frame, for each linked InteractiveSocialTrigger, the actor/action pairs inside this
 * trigger volume where the actor's current animation equals that action's animation name, ignoring
 * case, and passes the count to the trigger. The enter, exit and stay callbacks track the actors.
 * Action IDs are resolved through the chart data every frame, not cached.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class InteractiveSocialCollider : ManagedBehaviour
{
    public List<InteractiveSocialTrigger> _socialTriggers = new List<InteractiveSocialTrigger>();
    private List<Actor> _actors = new List<Actor>();

    private void OnTriggerEnter(Collider inCollider)
    {
        Actor actor = inCollider.gameObject.GetComponent<Actor>();
        if (actor != null)
        {
            _actors.Add(actor);
        }
    }

    private void OnTriggerExit(Collider inCollider)
    {
        Actor actor = inCollider.gameObject.GetComponent<Actor>();
        if (actor != null)
        {
            _actors.Remove(actor);
        }
    }

    float _stayTimeStep;

    //  This is a hack, but OnTriggerEnter on the socail collider is not firing when the actor
    //  is already in the collider, and is doing an action that matches/
    private void OnTriggerStay(Collider inCollider)
    {
        if (Time.time < _stayTimeStep)
        {
            return;
        }

        _stayTimeStep = Time.time;

        Actor actor = inCollider.gameObject.GetComponent<Actor>();
        if (actor != null && _actors.Contains(actor) == false)
        {
            _actors.Add(actor);
        }
    }

    public override void MUpdate()
    {
        base.MUpdate();

		for(int i = 0; i < _socialTriggers.Count; i++)
		{
			int count = 0;

			for (int j = 0; j < _actors.Count; j++)
			{
				Actor actor = _actors[j];
				if (actor == null)
				{
					continue;
				}
				
				
				InteractiveSocialTrigger.Socials[] socialActions = _socialTriggers[i].socialActions;
				
				for(int k = 0; k < socialActions.Length; k ++)
				{
					AvatarActionDef actionDef = ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID(socialActions[k].socialID, true);
					
					// Unknown action IDs add nothing to the count.
					if(actionDef == null)
						continue;
					
					if (string.Compare(actor.currentAnim.ToLower(), actionDef.animationName.ToLower()) != 0)
						continue;
					
					count++;
					
				}
			}
			
			// The trigger is updated only when its reported count differs. For example, two
			// matching actors over consecutive frames set 2 once.
			if (count != _socialTriggers[i].GetCountDoingAction())
			{

				_socialTriggers[i].SetCountDoingAction(count);
			}
			
		}
    }
}
