/*
 * Spins its transform every frame by x, y and z degrees per second, scaled by Time.deltaTime so
 * the speed does not depend on frame rate.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    public float x;
    public float y;
    public float z;
    public float rotateSpeed = 25;

    private void Start()
    {
        rotateSpeed = 25;
    }

    public void Update()
    {
        transform.Rotate(
            x*Time.deltaTime, y*Time.deltaTime, z*Time.deltaTime);
    }
}
