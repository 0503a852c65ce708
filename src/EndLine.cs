/*
 * Pulses the tint alpha of the endLineFeedback material. After StartAnim, Update eases the alpha
 * up toward maxAlpha until it is within 0.05 of it, then eases it back toward baseAlpha, where it
 * stays until StartAnim is called again.
 */
using UnityEngine;

public class EndLine : MonoBehaviour
{
	#region space Exposed variables
    public GameObject endLineFeedback;
    public float baseAlpha = 0;
    public float maxAlpha = 0.7f;
    public float speed = 1;
    #endregion

    Material _material;
    bool play;
    bool lightUp = true;
    Color currentColor;
    float currentAlpha;

    void Awake()
	{
		_material = endLineFeedback.renderer.material;
        currentColor = _material.GetColor("_TintColor");
        StopAnim();
	}

    public void StartAnim()
	{
        lightUp = true;
        play = true;
	}

    public void PauseAnim()
	{
        play = false;
	}

    public void StopAnim()
	{
        play = false;
        currentAlpha = baseAlpha;
        SetAlpha(currentAlpha);
	}

    void SetAlpha(float _alpha)
	{
        currentColor.a = _alpha;
        _material.SetColor("_TintColor", currentColor);
	}

    void Update()
	{
        if (play)
		{
		    if (lightUp)
		    {
		        // Lerp by deltaTime*speed covers a share of the remaining gap each frame, so the
		        // alpha only approaches maxAlpha and the 0.05 margin is what ends the rise; from 0
		        // with speed 1 at 60 fps the first step is about 0.7/60 ≈ 0.012.
		        currentAlpha = Mathf.Lerp(currentAlpha, maxAlpha, Time.deltaTime * speed);

		        if (currentAlpha + 0.05f >= maxAlpha)
		        {
		            lightUp = false;
		        }
		    }
			else
			{
				currentAlpha = Mathf.Lerp(currentAlpha, baseAlpha, Time.deltaTime * speed);
			}

			SetAlpha(currentAlpha);
		}
    }

}
