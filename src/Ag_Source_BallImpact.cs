/*
 * Plays ball-impact sounds through the inherited play_audio_event. While the component lives, it
 * listens to the static BallImpact events for body, head and ground hits. Body and head hits
 * always play one configured event name. Ground hits choose an event by the tag of the object hit,
 * and any tag that is not listed falls back to the dirt event. Each handler is added in OnEnable
 * and removed in OnDestroy, so the static events drop their references to this component when it
 * is destroyed.
 */
using UnityEngine;

public class Ag_Source_BallImpact : AG_Source {

    public string BallImpactOptions = "======================";
    public string head_hit_event_1st;
    public string head_hit_event_3rd;
    public string body_hit_event;
    public string generic_hit_event;
    public string module_boudin_hit_event;
    public string module_wood_hit_event;
    public string ground_grass_hit_event;
    public string ground_concrete_hit_event;
    public string ground_dirt_hit_event;
    public string filet_hit_event;
    public string wood_pline_hit_event;
    public string metal_vehicle_hit_event;

    private PhotonView photonView;

    // Use this for initialization
    #region Unity Methods

    void Start ()
    {
        base.Start ();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // The events are static, so these handlers fire for every ball impact, not only for a ball
        // tied to this object.
        BallImpact.HitBody -= onBodyHit;
        BallImpact.HitHead -= onHeadHit;
        BallImpact.HitGround -= onGroundHit;
        BallImpact.HitBody += onBodyHit;
        BallImpact.HitHead += onHeadHit;
        BallImpact.HitGround += onGroundHit;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // These must match the subscriptions above, or the static events would keep calling
        // handlers on a destroyed component.
        BallImpact.HitBody -= onBodyHit;
        BallImpact.HitHead -= onHeadHit;
        BallImpact.HitGround -= onGroundHit;
    }
	
	// Update is called once per frame
	public override void Update () {
        base.Update ();
    }

    #endregion
    #region Callback Methods

    private void onBodyHit(GameObject _hitObject)
    {
        // Unlike the ground cases, the name is passed without an empty check.
        play_audio_event(body_hit_event);
    }

    private void onHeadHit(GameObject _hitObject)
    {
        play_audio_event(head_hit_event_3rd);
    }

    private void onGroundHit(GameObject _hitObject)
    {
        string tag = _hitObject.tag;

        // Each case plays nothing when its event name is null or empty. For example, a hit on
        // "Filet" with filet_hit_event empty is silent, and it does not fall back to dirt.
        switch (tag)
        {
            case "Sound_Default":
                if (!string.IsNullOrEmpty(generic_hit_event))
                {
                    play_audio_event(generic_hit_event);
                }
                break;
            case "Ground_Grass":
                if (!string.IsNullOrEmpty(ground_grass_hit_event))
                {
                    play_audio_event(ground_grass_hit_event);
                }
                break;
            case "Module_Boudin":
                if (!string.IsNullOrEmpty(module_boudin_hit_event))
                {
                    play_audio_event (module_boudin_hit_event);
                }
                break;
            case "Module_Wood":
                if (!string.IsNullOrEmpty(module_wood_hit_event))
                {
                    play_audio_event (module_wood_hit_event);
                }
                break;
            case "Filet":
                if (!string.IsNullOrEmpty(filet_hit_event))
                {
                    play_audio_event (filet_hit_event);
                }
                break;
            case "Module_Vehicle":
                if (!string.IsNullOrEmpty(metal_vehicle_hit_event))
                {
                    play_audio_event (metal_vehicle_hit_event);
                }
                break;
            // Every tag not listed above, including untagged objects, uses the dirt event.
            default:
                if (!string.IsNullOrEmpty(ground_dirt_hit_event))
                {
                    play_audio_event(ground_dirt_hit_event);
                }
                break;
        }
    }

    #endregion
}
