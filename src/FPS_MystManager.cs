/*
 * Tracks a myst value clamped to 0–100 and shows it as the alpha of a UI sprite. Every change goes
 * through SetMyst, which clamps the value, sets the target alpha and raises the static
 * OnMystValueChange event. Update then eases the sprite's alpha toward that target each frame.
 */
using UnityEngine;

public class FPS_MystManager : MonoBehaviour {

    public delegate void FloatDelegate(float _value);
    public static FloatDelegate OnMystValueChange;

	private float actualAlpha;
    private float destAlpha;
    public float alphaSpeed;

    private float actualMyst;
    public float mystSpeedIncrease;
    public float mystSpeedDecrease;
    private float mystIncreaseModifier;
    private float mystDecreaseModifier;

    public float MystIncreaseModifier
    {
        get { return mystIncreaseModifier; }
        set { mystIncreaseModifier = value; }
    }

    public float MystDecreaseModifier
    {
        get { return mystDecreaseModifier; }
        set { mystDecreaseModifier = value; }
    }

	public UISprite sprite;

    private bool exhausted;
    
    public void IncreaseMyst() {
		// This is a rate per second, raised by the modifier and scaled by frame time; e.g. speed
		// 10 with modifier 0.5 adds 15 per second.
		SetMyst(actualMyst + (mystSpeedIncrease + (mystSpeedIncrease * mystIncreaseModifier)) * Time.deltaTime);
	}

    public void IncreaseMyst(float _value) {        
        // This adds a one-off amount that is not scaled by frame time but is still raised by the
        // increase modifier.
        SetMyst(actualMyst + (_value + (_value * mystIncreaseModifier)));
    }

	public void DecreaseMyst(){
		SetMyst(actualMyst - (mystSpeedDecrease + (mystSpeedDecrease * mystDecreaseModifier))* Time.deltaTime);
	}

	private void SetMyst(float _myst) {
		actualMyst = Mathf.Clamp(_myst, 0, 100);
		// The value maps to alpha, e.g. myst 50 gives alpha 0.5.
		destAlpha = actualMyst / 100;

        if (OnMystValueChange != null)
            OnMystValueChange(actualMyst);
	}

	public void ForceMyst(float _myst) {
		SetMyst(_myst);
		// Copying the target alpha makes the sprite jump to the new alpha instead of fading.
		actualAlpha = destAlpha;
	}

	void Update() {
		actualAlpha = Mathf.Lerp(actualAlpha, destAlpha, Time.deltaTime * alphaSpeed);
		Color spriteColor = sprite.color;
		spriteColor.a = actualAlpha;
		sprite.color = spriteColor;
	}





}
