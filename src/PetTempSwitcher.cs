/*
 * Unity component that holds an inspector-set GameObject array paired with an int for each of
 * body, head, ears, eyes and tails; Start and Update are empty.
 */
using UnityEngine;

public class PetTempSwitcher : MonoBehaviour
{
    public GameObject[] Body;

    public int BodyId;

    public GameObject[] Head;

    public int HeadId;

    public GameObject[] Ears;

    public int EarsId;

    public GameObject[] Eyes;

    public int EyesId;

    public GameObject[] Tails;

    public int TailsId;

    public PetTempSwitcher()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
