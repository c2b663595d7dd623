using UnityEngine;


/// <summary>
/// Exposes an Animator for other scripts; it has no behaviour of its own.
/// </summary>
public class Ladybug_Script : MonoBehaviour
{

    public Animator _animator;

   


    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {

    }
}
