using UnityEngine;

/// <summary>
/// Holds references for one pin; these fields are set in the scene and none are read here.
/// </summary>
public class BowlingPin : MonoBehaviour {

    public Rigidbody body;

    //Pin
    public GameObject mesh;  
    public MeshCollider meshCollider;

    public GameObject destroyFX;

    public BowlingPinBody bowlingPinBody;

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
