/*
 * Runs a short-lived bonus target in the Overflow game that pays gems when clicked. ShowCrab arms
 * a timer from duration and enables the collider. Update counts the timer down, checks clicks with
 * a raycast on the MiniGame layer while the game is not paused, and starts hiding once one second
 * remains. A click awards the bonus from the balance data through AwardBonusGems and hides the
 * crab at once. HideCrabInternal disables the collider after one second and sets the timer to -1,
 * which idles Update until the next ShowCrab; Reset returns the crab to the same idle state.
 */
using UnityEngine;
using System.Collections;

public class OverflowCrabBonus : MonoBehaviour
{
    public Animation crabAnimation;
    public ParticleSystem crabShowFX;
    public ParticleSystem gemBonusFX;
    
    public float duration = 5.0f; 
    private float _timer;
    private bool _clicked;

    private OverflowGameManager _game;

    private bool _hiding = false;

    // initialize

    void Start () 
    {  
        _game = (OverflowGameManager)MiniGameBase.instance;      
    }
	
    void Update () 
    {
        // A timer that is not above zero means the crab is idle or hidden.
        if(_timer > 0.0f)
        {
            _timer -= Time.deltaTime;

            // With duration 5, the crab can be clicked for about 4 seconds; the last second is the
            // hide animation.
            if (_timer <= 1.0f && !_hiding)
            {
                HideCrab();
            }
            else if(_game && !_game.IsPaused())
            {
                if(Input.GetMouseButtonDown(0))
                {
                    Ray ray = _game.gameCamera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit rayHit;
                    int mask = LayerMask.GetMask("MiniGame");
                    
                    // Only a hit on this object's own collider counts.
                    if(Physics.Raycast(ray, out rayHit, 1000.0f, mask) && 
                       rayHit.collider.gameObject == this.gameObject)
                    {
                        OnClick();
                    }
                }
            }
        }
    }

    public void Reset()
    {
        // Stops a pending hide so its delayed timer write cannot override this reset.
        StopAllCoroutines();

        if(crabAnimation)
        {
            crabAnimation.Play("Idle_Below");
        }
        
        _hiding = false;
        _clicked = false;
        _timer = -1.0f;
    }

    public void ShowCrab()
    {
        _timer = duration;
        
        if(GetComponent<Collider>())
        {
            GetComponent<Collider>().enabled = true;
        }
        
        if(crabAnimation)
        {
            crabAnimation.CrossFade("Appear");
            crabAnimation.CrossFadeQueued("Idle_Above");
        }
        
        if(crabShowFX)
        {
            crabShowFX.Play();           
        }

        SingletonManagerBase<AudioManager>.instance.PlaySound("17449");

        _hiding = false;
        _clicked = false;
    }

    void HideCrab()
    {
        // Disabling the collider on a click makes later raycasts miss, so the bonus is granted
        // only once.
        if(_clicked && GetComponent<Collider>() != null)
        {
            GetComponent<Collider>().enabled = false;
        }
        
        if (!_hiding)
        {
            _hiding = true;
            StartCoroutine(HideCrabInternal());
        }
    }

    IEnumerator HideCrabInternal()
    {
        if(crabAnimation)
        {
            crabAnimation.CrossFade("Disappear");
            crabAnimation.CrossFadeQueued("Idle_Below");
        }

		yield return new WaitForSeconds(1.0f);

        if(GetComponent<Collider>())
        {
            GetComponent<Collider>().enabled = false;
        }

        // This sound plays only when the crab hid without being clicked.
        if (!_clicked)
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound("17447");
        }
    
        // Ends the active phase so Update does nothing.
        _timer = -1.0f;
    }
    
    void OnClick()
    {
        if(_timer > 0)
        {            
            if (gemBonusFX)
            {
                gemBonusFX.Play();
            }
            
            SingletonManagerBase<AudioManager>.instance.PlaySound("17454");

            int bonusReward = 0;
            // The reward falls back to 0 when the balance entry is missing, and it is still passed
            // to AwardBonusGems.
            MiniGameBalanceDef bonusDef = ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>.GetDefWithDefID("21149", true);
            if(bonusDef!=null)
            {
                bonusReward = bonusDef.Int;
            }

            if(_game)
            {
                _game.AwardBonusGems(bonusReward);
            }
            _clicked = true;
            HideCrab();
        }
    }
};
