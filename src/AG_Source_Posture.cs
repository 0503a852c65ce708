using UnityEngine;

public class AG_Source_Posture : AG_Source {
	public string walkPostureEvent;
	public string crouchPostureEvent;
	public string crawlPostureEvent;

	public override void OnEnable(){
		base.OnEnable ();
		// Once, however often the character is shown again (a match's respawns)
		XFP_Player.OnChangePosture -= onChangePosture;
		XFP_Player.OnChangePosture += onChangePosture;
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public override void OnDestroy(){
		base.OnDestroy ();
		XFP_Player.OnChangePosture -= onChangePosture;
	}

	void onChangePosture(XFP_Player.Postures postures){
		if (postures == XFP_Player.Postures.Crawl) {
			this.play_audio_event(crawlPostureEvent);
		} else if (postures == XFP_Player.Postures.Crouch) {
			this.play_audio_event(crouchPostureEvent);
		} else if (postures == XFP_Player.Postures.Walk) {
			this.play_audio_event(walkPostureEvent);		
		}
	}
}
