using UnityEngine;

public class GameManager : ALRORIOSingleton<GameManager>
{
    public void DisablePlayer()
    {
        ReferenceManager.I.carControl.readUserInput = false;
        ReferenceManager.I.player.inGame = false;
    }

    /// <summary>
    /// Puts the vehicle back at its start, resets every vehicle's health and lets time run again.
    /// </summary>
    public void GetGameReady()
    {
        Player player = ReferenceManager.I.player;
        player.transform.position = player.startingPos;
        player.transform.rotation = player.startingRot;

        foreach (VehicleHealth vehicleHealth in VehicleHealth.Instances)
        {
            // Destroyed vehicles stay in the list and compare equal to null.
            if (vehicleHealth != null)
            {
                vehicleHealth.Reset();
            }
        }

        Time.timeScale = 1;
    }
}
