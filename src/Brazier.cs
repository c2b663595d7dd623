/*
 * Resets to unlit on each enable; the first Ignite call switches on its ignite and fire effects
 * and sets ignited, and later calls do nothing.
 */
using UnityEngine;

public class Brazier : MonoBehaviour {

	public bool OnFire { get { return ignited; } }

	public GameObject fireFX;
	public GameObject igniteFX;

	public Minigames.PhantomRunner.Bridge bridge;

	public bool ignited;
	
	void OnEnable()
    {
		ignited = false;

		igniteFX.SetActive(false);
		fireFX.SetActive(false);
	}

	public void Ignite()
	{
		if(ignited)
		{
			return;
		}

		if(fireFX != null)
		{
			igniteFX.SetActive(true);
			fireFX.SetActive(true);

			ignited = true;
		}
	}
}
