/*
 * Pulses the alpha of the UISprite on the same object each frame with SmoothDamp while activated.
 * The target flips to 0 once alpha reaches 0.95, and back to 1 once it falls to 0.05. After
 * Desactivate, the next low point calls DesactivateImmediatly, which stops the pulse and leaves
 * alpha at 0.
 */
using UnityEngine;

public class NGUI_ClignotementAlpha : MonoBehaviour
{
    private bool activated;

    public float damping = 2f;

    public float destAlpha;
    private float alphaVelocity;
    private UISprite mySprite;

    private bool shutDown;

    private void Awake()
    {
        mySprite = GetComponent<UISprite>();
    }

    public void Activate()
    {
        if (!activated)
        {
            activated = true;
            shutDown = false;
            destAlpha = 1f;
        }
    }

    public void Desactivate()
    {
        if (activated)
        {
            shutDown = true;
        }
    }

    public void DesactivateImmediatly()
    {
        activated = false;
        destAlpha = 0f;

        Color c = mySprite.color;
        c.a = 0f;
        mySprite.color = c;
    }

    private void Update()
    {
        if (activated)
        {
            Color c = mySprite.color;
            float currentValue = c.a;
            // The smooth time is the frame time multiplied by damping, so a larger damping slows
            // each fade.
            currentValue = Mathf.SmoothDamp(currentValue, destAlpha, ref alphaVelocity, Time.deltaTime * damping);

            if (destAlpha == 1f && currentValue >= 0.95f)
            {
                destAlpha = 0f;
            }
            else if (destAlpha == 0f && currentValue <= 0.05f)
            {
                if (shutDown)
                {
                    DesactivateImmediatly();
                }
                else
                {
                    destAlpha = 1f;
                }
            }

            c.a = currentValue;
            mySprite.color = c;
        }
    }
}
