/*
 * Makes its GameObject blink through chained Invoke calls: it is hidden for timeOff seconds, then
 * shown for timeOn seconds, and so on. When timed is set, Desactivate runs after duration and
 * leaves the object shown.
 */
using UnityEngine;

public class NGUI_Clignotement : MonoBehaviour
{
    public bool timed;
    private bool activated;
    public float duration = 1f;
    public float timeOn = 1f;
    public float timeOff = 1f;

    public void Activate()
    {
        if (!activated)
        {
            activated = true;

            if (timed)
            {
                Invoke("Desactivate", duration);
            }

            Invoke("TurnOff", timeOn);
        }
    }

    public void Desactivate()
    {
        if (activated)
        {
            activated = false;

            // Shows the object before cancelling, so that the TurnOff which TurnOn just queued is
            // also cancelled.
            TurnOn();

            CancelInvoke("TurnOn");
            CancelInvoke("TurnOff");
        }
    }

    private void TurnOff()
    {
        gameObject.SetActive(false);
        Invoke("TurnOn", timeOff);
    }

    private void TurnOn()
    {
        gameObject.SetActive(true);
        Invoke("TurnOff", timeOn);
    }
}
