/*
 * Sets an AG_Source's volume from the Rigidbody's spin about one chosen axis and eases it every
 * frame with SmoothDamp.
 */
using UnityEngine;

public class Ag_Source_Rotation : AG_Source
{
    public string RotationProperties = "=======================";
	public enum rotationAxis {useX,useY,useZ };
    public float rotationSpeed;
    public rotationAxis axis;
    public float smoothTime = 0.1f;

    private Rigidbody rigidb;
    private float dampVelocity = 0.05f;

    public override void Start()
    {
        // The Rigidbody must be on the same object, because Update reads its angular velocity
        // every frame.
        rigidb = transform.GetComponent<Rigidbody>();
        volume = 0;
        base.Start();
    }

    public override void Update()
    {
    	base.Update();
        if (axis == rotationAxis.useX)
        {
            rotationSpeed = Mathf.Abs(rigidb.angularVelocity.x);
        }
        if (axis == rotationAxis.useY)
        {
            rotationSpeed = Mathf.Abs(rigidb.angularVelocity.y);
        }
        if (axis == rotationAxis.useZ)
        {
            rotationSpeed = Mathf.Abs(rigidb.angularVelocity.z);
        }

        // Below 0.1 rad/s the volume fades to silence; above it the target is speed to the power
        // 0.1, e.g. 1 rad/s gives 1 and 10 rad/s about 1.26.
        if (rotationSpeed < 0.1f)
        {
            volume = Mathf.SmoothDamp(volume, 0, ref dampVelocity, smoothTime);
        }
        else
        {
            volume = Mathf.SmoothDamp(volume, Mathf.Pow(rotationSpeed, 0.1f), ref dampVelocity, smoothTime);
        }
    }
}
