/*
 * Plays eventName on the sibling AG_Source once delay seconds after Awake, then destroys its
 * GameObject after lifeTime, timing both against Time.fixedTime.
 */
using UnityEngine;

public class Impact_Player : MonoBehaviour {
	
	public float delay = 0;
    public float lifeTime = 0.7f;
    float dateGeneration = 0;

    AG_Source _AGSource;
	
	public string eventName;
	
	bool soundAlreadyPlayed = false;
	
	void Awake () {
		_AGSource = transform.GetComponent<AG_Source>();
        dateGeneration = Time.fixedTime;
	}
	
	// Update is called once per frame
	void Update () {
		// soundAlreadyPlayed stops the event from replaying on every later frame.
		if (soundAlreadyPlayed == false && dateGeneration + delay <= Time.fixedTime ) {
            _AGSource.play_audio_event(eventName);
            soundAlreadyPlayed = true;
        }
		
        if (dateGeneration + lifeTime <= Time.fixedTime)
        {
            Destroy(gameObject);
        }
	}
}
