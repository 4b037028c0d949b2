using UnityEngine;

public class ReferenceManager : ALRORIOSingleton<ReferenceManager>
{
    public Player player;
    public CarControl carControl;
    public ScoreSystem scoreSystem;

    /// <summary>
    /// Takes the player and car control from the selected vehicle.
    /// </summary>
    public void RefreshRefrences()
    {
        GameObject vehicle = VehicleSelection.I.SelectedVehicle;
        player = vehicle.GetComponent<Player>();
        carControl = vehicle.GetComponent<CarControl>();
    }
}
