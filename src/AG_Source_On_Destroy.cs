using UnityEngine;
/// <summary>
/// A source that will be autodetroyed when played
/// </summary>
public class AG_Source_On_Destroy : AG_Source {	
	public override void OnDisable(){
		base.OnDisable ();
		// Create a temporary sound that is not linked to the original source so that the source can be destroyed
		this.sound_manager.play_event_source (onDestroyEvent,this);
	}
	public string onDestroyEvent;
}
