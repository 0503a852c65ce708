/*
 * Plays one sound event through its own copy of the source's template AudioSource. The constructor
 * picks a clip, sets pitch and starts a fade-in, and the owner must then call Update every frame.
 * Update applies gain and fade to the volume, follows the emitter if asked, and fades out a
 * looping sound once its AG_Source is gone. When the fade reaches down, Update destroys the
 * object. Stop only starts the fade-out, and the next Update calls finish it.
 */
using System;
using UnityEngine;

public class AGp_PlayingSource
{
    public AG_Source ag_source;

    public GameObject object_source;

    public AGp_AudioEvent audioevent;
    public AudioSource audiosource;
    public AGp_Bus bus;

    private bool followSource;

    /// <summary>
    /// Source volume captured at construction, so volume can still be computed after ag_source has
    /// become null.
    /// </summary>
    private float refAG_Source_Gain;

    private float delay;

    /// <summary>
    /// Runs the three-argument constructor first, so followSource is set only after playback has
    /// already started.
    /// </summary>
    public AGp_PlayingSource(AG_Source _ag_source, AGp_AudioEvent _audioevent, float delay, bool _followSource)
        : this(_ag_source, _audioevent, delay)
    {
        followSource = _followSource;
    }

    private AGp_Fade fade = new AGp_Fade();

    #region Constructor
    /// <summary>
    /// Volume starts at 0 and is only raised by Update, so nothing is heard before the first Update
    /// applies the fade.
    /// </summary>
    public AGp_PlayingSource(AG_Source _ag_source, AGp_AudioEvent _audioevent, float _delay)
    {
        ag_source = _ag_source;
        object_source = (GameObject)UnityEngine.Object.Instantiate(ag_source.template_audiosource, ag_source.transform.position, Quaternion.identity);
        object_source.name = _audioevent.name;

        audioevent = _audioevent;

        refAG_Source_Gain = _ag_source.volume;

        audiosource = (AudioSource)object_source.GetComponent("AudioSource");
        GameObject.DontDestroyOnLoad(audiosource);
		audiosource.volume = 0.0f;
        audiosource.name = audioevent.name;

        this.delay = _delay;
        AudioClip clip = GetRandomButNotLast(audioevent);

        if (audioevent.random_pitch > 0)
        {
            // The pitch is scaled by a factor in [1 - r, 1 + r]. With pitch 1, random_pitch 0.1
            // and general factor 1, the result is between 0.9 and 1.1.
            audiosource.pitch = audioevent.pitch * (1.0F + UnityEngine.Random.Range(-audioevent.random_pitch, audioevent.random_pitch)) * AG_AudioEngineSingleton.GetInstance ().getGeneralPitchFactor ();
        }
        else
        {
            audiosource.pitch = audioevent.pitch*AG_AudioEngineSingleton.GetInstance ().getGeneralPitchFactor ();
        }

        fade.SetFadeValue(0.0F);
        fade.FadeIn(audioevent.fade_in);

        if (!audioevent.loop)
        {
            audiosource.loop = false;
            audiosource.clip = clip;
            if (delay == 0) audiosource.Play(); else audiosource.PlayDelayed(delay);
        }
        else
        {
            audiosource.clip = clip;
            audiosource.loop = true;
            // A looping event with no clip is never played. Update then sees it not playing, and
            // once ag_source is null it is marked down and destroyed.
            if (clip != null)
            {
                if (delay == 0) audiosource.Play(); else audiosource.PlayDelayed(delay);
            }
        }
    }
    #endregion

    public void restart(AGp_AudioEvent audioevent)
    {
        audiosource = (AudioSource)object_source.GetComponent("AudioSource");
        // The volume is set here without the fade, but the fade is reset to 0 below, so the next
        // Update brings it back to a faded value.
        audiosource.volume = audioevent.gain * audioevent.bus.get_global_gain() * ag_source.volume;
        audiosource.name = audioevent.name;

        AudioClip clip = GetRandomButNotLast(audioevent);

        if (audioevent.random_pitch > 0)
        {
            audiosource.pitch = audioevent.pitch * (1.0F + UnityEngine.Random.Range(-audioevent.random_pitch, audioevent.random_pitch)) * AG_AudioEngineSingleton.GetInstance ().getGeneralPitchFactor (); ;
        }
        else
        {
			audiosource.pitch = audioevent.pitch*AG_AudioEngineSingleton.GetInstance ().getGeneralPitchFactor ();
        }

        fade.SetFadeValue(0.0F);
        fade.FadeIn(audioevent.fade_in);

        if (!audioevent.loop)
        {
            audiosource.loop = false;
            audiosource.clip = clip;
            if (delay == 0) audiosource.Play(); else audiosource.PlayDelayed(delay);
        }
        else
        {
            audiosource.clip = clip;
            audiosource.loop = true;
            if (delay == 0) audiosource.Play(); else audiosource.PlayDelayed(delay);
        }
    }

    public void Stop()
    {
        // Only starts the fade-out. The object is removed by Update once the fade state becomes
        // down.
        fade.FadeOut(audioevent.fade_out);
    }

    public void setPitch(float _pitch)
    {
        audiosource.pitch = _pitch;
    }

    public void Destroy(string who)
    {
        GameObject.Destroy(audiosource);
        GameObject.Destroy(object_source);
    }

    public void Update()
    {
        if (audiosource == null)
        {
            Debug.Log ("###SND : weird: null audiosource for event: " + audioevent.name + ". Should not happen, ag source should be nulled before.");
        }

        fade.Update();

        // A one-shot whose emitter is gone is dropped at once when it stops playing. A loop whose
        // emitter is gone fades out instead, unless it is already fading out or down.
        if (ag_source == null && !audiosource.isPlaying)
        {
            fade.SetFadeState(AGp_Fade.FadeState.down);
        }
        else if (ag_source == null && audioevent.loop && fade.GetFadeState() != AGp_Fade.FadeState.fade_out && fade.GetFadeState() != AGp_Fade.FadeState.down)
        {
            fade.FadeOut(audioevent.fade_out);
        }
        if (ag_source != null)
        {
            // For example, gain 0.8, bus 0.5, source volume 1 and fade 0.5 give 0.8 × 0.5 × 1 ×
            // 0.5 = 0.2.
            audiosource.volume = audioevent.gain * audioevent.bus.get_global_gain() * ag_source.volume * fade.GetFadeValue();
        }
        else
        {
            audiosource.volume = audioevent.gain * audioevent.bus.get_global_gain() * refAG_Source_Gain * fade.GetFadeValue();
        }

        // Destroy runs inside Update, so the owner should stop updating this instance once
        // getFadeState reports down.
        if (fade.GetFadeState() == AGp_Fade.FadeState.down)
        {
            Destroy("internal playing source destroy");
        }

        if (followSource && ag_source != null)
        {
            audiosource.transform.position = ag_source.transform.position;
        }
    }

    public AGp_Fade.FadeState getFadeState()
    {
        return fade.GetFadeState();
    }

    private AudioClip GetRandomButNotLast(AGp_AudioEvent audio_event)
    {
        if (audio_event.audio_clips_count == 0) return null;
        if (audio_event.audio_clips_count == 1) return audio_event.audio_clips[0];
        int tempLastId = audio_event.last_audio_clip;
        // The integer Random.Range excludes its maximum, so the offset is 1 to count-1 and the new
        // index never equals the last one. For example, count 4, last 2 and offset 3 give (2+3)%4
        // = 1.
        tempLastId += UnityEngine.Random.Range(1, audio_event.audio_clips_count);
        tempLastId %= audio_event.audio_clips_count;
        // The last index is stored on the shared event, so every playing source of that event
        // avoids repeating the previous pick.
        audio_event.last_audio_clip = tempLastId;
        return audio_event.audio_clips[tempLastId];
    }

}
