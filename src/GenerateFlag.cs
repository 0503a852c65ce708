/*
 * Spawns a local copy of the Flag prefab from Resources at the start position on Awake. It also
 * hands that start position to the flag's ManageFlag, so the flag's resets return it there.
 */
using UnityEngine;

public class GenerateFlag : MonoBehaviour {

    GameObject flag;
    public  Transform      startPosition;

	void Awake ()
    {
        flag = Instantiate(Resources.Load("Flag")) as GameObject;
        flag.transform.position = startPosition.position;
        flag.GetComponent<ManageFlag>().startPosition = startPosition;
	}  
}
