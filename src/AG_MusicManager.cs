/*
 * Component with no behaviour.
 */
using UnityEngine;

public class AG_MusicManager : MonoBehaviour {
	public AG_MusicManager () {
	}
}
