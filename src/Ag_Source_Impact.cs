/*
 * Sets an AG_Source's volume from collision strength. Each accepted hit maps relative speed to a
 * 0-1 target, shapes it with an exponent and plays the default event, and Update keeps easing
 * volume toward that target with SmoothDamp.
 */
using UnityEngine;

public class Ag_Source_Impact : AG_Source
{
    public string ImpactOptions = "======================";
    public float smoothTime = 0.4f;
    public float collisionSpeedFactor = 1.0f;
    public float collisionExpFactor = 1.0f;
    public float collisionVolume;

    private float dampVelocity;
	
	public float collisionRetriggerTime;
	
	private float lastImpactTime;

    private void Start()
    {
		base.Start();
    }

    override public void Update()
    {		
    	base.Update();
		
		volume = Mathf.SmoothDamp(volume, collisionVolume, ref dampVelocity, smoothTime);
    }

    public void OnCollisionEnter(Collision collision)
    {		
		if (onlyOnceHasBeenTriggered == false) {
			if (triggerOnlyOnce == true) {
				onlyOnceHasBeenTriggered = true;
			}
			
			// After a hit the source stays in release mode, and a later hit plays again only once
			// more than collisionRetriggerTime seconds have passed since the last accepted one.
			if (collisionRetriggerTime == 0.0f || isInReleaseMode == true) {
				if (Time.time - lastImpactTime > collisionRetriggerTime ) {
                	isInReleaseMode = false;
					logEvent(LogLevel.Verbose, "Exit sleeping mode for source impact" + gameObject.name);
				}
			}
			
			if (isInReleaseMode == false) {
				
				lastImpactTime = Time.time;
				// release mode
				isInReleaseMode = true;
				
				logEvent(LogLevel.Verbose, "AG_PHYSICS play event: " + default_event);
	
	            // e.g. speed 4 with factor 0.1 gives 0.4 inside the clamp, and exponent 2 then
	            // makes it 0.16.
	            collisionVolume = Mathf.Clamp(this.collisionSpeedFactor * collision.relativeVelocity.magnitude, 0.0f, 1.0f);
	            collisionVolume = Mathf.Pow(collisionVolume, this.collisionExpFactor);
	
	            volume = Mathf.SmoothDamp(volume, collisionVolume, ref dampVelocity, smoothTime);
	            
				play_source_event();
			}
		}
    }
}
