/*
 * Deactivates each GameObject in objectsToToggle when the component starts, through CheckPlatform,
 * which does nothing else; EnableObjects sets the same list active again.
 */
using UnityEngine;

public class PlatformDependantManager : MonoBehaviour
{
    [Tooltip("This is for all the objects that are different from each platform so for example you will find something within P_HUD called GazPedal this is for mobile only so should be placed in here same with anything else that is mobile dependant, this will automaticaaly take care of all the tedious shit for you")]
    public GameObject[] objectsToToggle;

    public void Start()
    {
        CheckPlatform();
    }

    public void CheckPlatform()
    {
        DisableObjects();
    }

    private void DisableObjects()
    {
        // A null entry throws here and leaves the remaining objects untouched.
        foreach (GameObject gameObjectToDisable in objectsToToggle)
        {
            gameObjectToDisable.SetActive(false);
        }
    }

    private void EnableObjects()
    {
        foreach (GameObject gameObjectToDisable in objectsToToggle)
        {
            gameObjectToDisable.SetActive(true);
        }
    }
}
