using UnityEngine;

public class P_VehicleSelection : GuiALRORIO<P_VehicleSelection> 
{
    #region PUBLIC VARIABLES

    [Tooltip("This is the text on the button SELECT")]
    public UILabel selectedVehicleText;

    #endregion

    #region C_TOR
	// Use this for initialization
	void Start () {
		// Runs once on load so a vehicle and the button text are set before the player presses
		// anything.
		SelectVehicle();
	}

    #endregion

    #region METHODS

    /// <summary>
    /// Select the currently playing Vehicle
    /// </summary>
    public void SelectVehicle() 
    {
        // Makes the vehicle at currentVehicleIndex the selected one; the index must be within
        // PlayableVehicles.
        VehicleSelection.I.SelectedVehicle = VehicleSelection.I.PlayableVehicles[VehicleSelection.I.currentVehicleIndex];
        // Right after the assignment above this always yields "Selected".
        CheckIfVehicleIsAlreadySelected();

        //ReReference the player so that the right car is there
        ReferenceManager.I.RefreshRefrences();
    }
	
    /// <summary>
    /// Loads the next vehicle
    /// </summary>
	public void Next()
	{
        // Next only moves the browsing index; SelectedVehicle changes only in SelectVehicle, so
        // the label shows "Select" until confirmed.
        VehicleSelection.I.SelectNextVehicle();
        CheckIfVehicleIsAlreadySelected();

        //Re-Reference the player so that the right car is there
        ReferenceManager.I.RefreshRefrences();
	}

    /// <summary>
    /// Checks if vehicle is already selected
    /// </summary>
    void CheckIfVehicleIsAlreadySelected() 
    {
        // Compares against the vehicle's GameObject, so SelectedVehicle is expected to hold the
        // GameObject, not the component.
        if(VehicleSelection.I.SelectedVehicle == VehicleSelection.I.PlayableVehicles[VehicleSelection.I.currentVehicleIndex].gameObject)
        {
            selectedVehicleText.text = "Selected";
        } else {
            selectedVehicleText.text = "Select";
        }
    }

    /// <summary>
    /// Loads the levels.
    /// </summary>
    public void LoadLevels()
    {
        // The race camera is switched on before the panel swap so the level view is ready as the
        // levels panel fades in.
        P_Levels.I.mainCamera.SetActive(true);
        P_Levels.I.vehicleSelectionCamera.SetActive(false);

        GuiManager.I.FadeOutAll();
        GuiManager.I.FadeInAShitTone(P_Levels.PT);
        PlaceVehicleAtStartingPosition();
        // The camera target is set after placement so following starts from the start line.
        CamSmoothFollow.I.target = VehicleSelection.I.SelectedVehicle.GetComponent<Transform>();
    }

    /// <summary>
    /// Places the vehicle at starting position.
    /// </summary>
    public void PlaceVehicleAtStartingPosition() {
        //Places the vehicle at the correct position bfore loading levele
        VehicleSelection.I.SelectedVehicle.transform.position = P_Levels.I.startingPosition.position;
        // Uses the start marker's world rotation, so a rotated parent is taken into account.
        VehicleSelection.I.SelectedVehicle.transform.rotation = P_Levels.I.startingPosition.rotation;
    }
    /// <summary>
    /// Enables the selected vehicle.
    /// </summary>
    public void EnableSelectedVehicle() 
    {
        //Allow user input on the selected vehicle
        ReferenceManager.I.carControl.readUserInput = true;
    }
    #endregion
}
