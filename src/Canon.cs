/*
 * Declares a component with no members, usable only as a type.
 */
using UnityEngine;

public class Canon : MonoBehaviour{
	
}
