/*
 * Steps the selection camera through camPositions, one position per SelectNextVehicle call,
 * wrapping from the last back to the first. Both indices advance as soon as a move starts, and the
 * moving flag drops further requests until the lerp finishes.
 */
using System.Collections;
using UnityEngine;

public class VehicleSelection : ALRORIOSingleton<VehicleSelection>
{
    [Tooltip("This is the camera used for the vehicle selection")]
    public GameObject vehicleSelectionCam;

    [Tooltip("this is the index of the current camera position within the Cam Positions array ALWAYS needs to be 0")]
    public int currentVehicleIndex = 0;

    /// <summary>
    /// Must stay one ahead of currentVehicleIndex, wrapping with the array length. With three
    /// positions, SwitchToNextVehicle takes (current, next) from (0,1) to (1,2), then (2,0), then
    /// back to (0,1).
    /// </summary>
    [Tooltip("This is the next vehicle index always need to be set to 1 more than current vehicle cam")]
    private int nextVehicleIndex = 1;

    [Tooltip("The speed from 0-1 we want the camera to move")]
    public float camMoveSpeed;

    [Tooltip("The positions of each camera, just use empty game objects ")]
    public Transform[] camPositions;

    [Tooltip("This is the vehicles you will put in there, make sure that each vehicle is a duplicate of the main vehicle, Rename it and save it as a seperate prefab, but also make sure that the vehicles in here are the ACTUAL vehicles the player will use")]
    public GameObject[] PlayableVehicles;

    [Tooltip("This is the currently selected vehicle")]
    public GameObject SelectedVehicle;

    private bool moving = false;

    public void Start()
    {
        P_VehicleSelection.I.SelectVehicle();
    }

    private IEnumerator MoveObject(Transform thisTransform, Vector3 startPos, Vector3 endPos, float time)
    {
        moving = true;
        SwitchToNextVehicle();
        var i = 0.0f;
        // time acts as a duration in seconds; for example, camMoveSpeed 0.5 gives a rate of 2, so
        // i reaches 1 after about half a second.
        var rate = 1.0f / time;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            // Lerp clamps i above 1, so the last frame lands exactly on endPos.
            thisTransform.position = Vector3.Lerp(startPos, endPos, i);
            yield return new WaitForEndOfFrame();
        }
        moving = false;
    }

    public void SelectNextVehicle()
    {
        // Ignores requests while a move is running, so indices never advance twice for one move.
        if (moving) return;
        StartCoroutine(MoveObject(vehicleSelectionCam.transform, camPositions[currentVehicleIndex].position, camPositions[nextVehicleIndex].position, camMoveSpeed));
    }

    private void SwitchToNextVehicle()
    {
        if (nextVehicleIndex >= camPositions.Length - 1)
        {
            nextVehicleIndex = 0;
        }
        else
        {
            nextVehicleIndex++;
        }

        if (currentVehicleIndex >= camPositions.Length - 1)
        {
            currentVehicleIndex = 0;
        }
        else
        {
            currentVehicleIndex++;
        }
    }
}
