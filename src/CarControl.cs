using UnityEngine;

public class CarControl : MonoBehaviour
{
    public bool readUserInput;
    public float speed = 20;
    public float turnSpeed = 90;

    void Update()
    {
        if (!readUserInput)
            return;

        // Vertical drives along the car's facing, Horizontal turns it about the up axis.
        Vector3 forward = transform.rotation * new Vector3(0, 0, 1);
        transform.position += forward * (Input.GetAxis("Vertical") * speed * Time.deltaTime);
        transform.Rotate(0, Input.GetAxis("Horizontal") * turnSpeed * Time.deltaTime, 0);
    }
}
