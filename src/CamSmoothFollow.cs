/*
 * Each LateUpdate eases the object toward target plus offset, moving smoothSpeed times deltaTime
 * of the gap; it does nothing without a target.
 */
using UnityEngine;

public class CamSmoothFollow : ALRORIOSingleton<CamSmoothFollow>
{
    public Transform target;
    public float smoothSpeed = 5;
    public Vector3 offset = new Vector3(0, 3, -8);

    void LateUpdate()
    {
        if (target == null)
            return;

        Vector3 wanted = target.position + offset;
        transform.position = Vector3.Lerp(transform.position, wanted, smoothSpeed * Time.deltaTime);
    }
}
