/*
 * Teleports a given GameObject to the start or end trigger's position; the methods take a
 * GameObject, so they can be called by SendMessage with a trigger's OtherObject argument. It also
 * draws a red editor line between the two points.
 */
using UnityEngine;

public class TravelPoint : MonoBehaviour
{
    public PCB_Trigger startPosition;
    public PCB_Trigger endPosition;

    public void TravelToStart(GameObject _other)
    {
        _other.transform.position = startPosition.transform.position;
    }

    public void TravelToEnd(GameObject _other)
    {
        _other.transform.position = endPosition.transform.position;
    }

    void OnDrawGizmos()
    {
        if (startPosition != null && endPosition != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(startPosition.transform.position, endPosition.transform.position);
        }
    }
}
