using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
    [Fact]
    public void StartFadesInTheMainMenuWithThePlayerOff()
    {
        Start();
        string shown = Do("wait 0.5", "show");

        Assert.Contains("[P_MainMenu] labels: ; buttons: StartGame Tutorial Options Credits", shown);
        Assert.DoesNotContain("[P_Login]", shown);
        Assert.False(ReferenceManager.I.carControl.readUserInput);
        Assert.False(ReferenceManager.I.player.inGame);
        Assert.False(Camera.main.GetComponent<CamSmoothFollow>().enabled);
        Assert.False(P_HUD.I.steeringWheel.enabled);
    }
}
