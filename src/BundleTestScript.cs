/*
 * Writes one line to the Unity console on Start, confirming that this bundled script is running.
 */
using UnityEngine;

public class BundleTestScript : MonoBehaviour
{
    void Start ()
    {
        Debug.Log ("TEST BUNDLE LOADED");
    }
}
