using UnityEngine;

/// <summary>
/// Bowling turkey.
/// </summary>

public class BowlingTurkeyFX : MonoBehaviour
{
    /// <summary>
    /// Scene references for the turkey effect; nothing is read here.
    /// </summary>
    public Animator _controller;

    public GameObject _FXTurkey;
    public GameObject _ExplosionLeft;
    public GameObject _ExplosionMid;
    public GameObject _ExplosionRight;
    public GameObject _Turkey1;
    public GameObject _Turkey2;
    public GameObject _Turkey3;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
