using UnityEngine;

public class ClawButtonBlink : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        ResetButtonBlink();
    }

    public void SetButtonLight(bool inMode)
    {
        //on or off
        if(inMode)
        {
            // The texture holds both states side by side: offset 0 shows the lit half, offset 0.5
            // the unlit half.
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0); //on
        }
        else
        {
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(.5f, 0); //off
        }
    }

    public void SetBlink(bool inOn)
    {
    }

    public void ResetButtonBlink()
    {

    }

    // Update is called once per frame
    void Update ()
    {
	
	}
}
