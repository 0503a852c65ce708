/*
 * Component with no behaviour.
 */
using UnityEngine;

public class AG_MusicManagerTypeRider : MonoBehaviour {

	public AG_MusicManagerTypeRider () {
	}
}
