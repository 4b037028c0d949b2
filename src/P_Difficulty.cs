using UnityEngine;

public class P_Difficulty : GuiALRORIO<P_Difficulty>
{
    [Tooltip ("This is the difficulty the player will select, this determines the time required for stars look in the code you will see four methods and see how it was done")]
    public Difficulty SelectedDifficulty;

    public enum Difficulty
    {
        Easy,
        Medium,
        Hard,
        Practise
    }

    private void Easy()
    {
        SelectedDifficulty = Difficulty.Easy;

        MinuteCounter.I.canCount = true;

        // Easy scales the star times by 0.8 and Hard by 1.1, so 60 s becomes 48 s or 66 s.
        // Repeated choices compound on the same level gui.
        P_Levels.I.CurrentLevelGui.Star2Time *= 0.8f;

        P_Levels.I.CurrentLevelGui.Star3Time *= 0.8f;

        P_Levels.I.LoadSelectedLevel();
    }

    private void Medium()
    {
        SelectedDifficulty = Difficulty.Medium;

        MinuteCounter.I.canCount = true;

        P_Levels.I.LoadSelectedLevel();
    }
    private void Hard()
    {
        SelectedDifficulty = Difficulty.Hard;

        MinuteCounter.I.canCount = true;

        P_Levels.I.CurrentLevelGui.Star2Time *= 1.1f;

        P_Levels.I.CurrentLevelGui.Star3Time *= 1.1f;

        P_Levels.I.LoadSelectedLevel();
    }
    private void Practice()
    {
        SelectedDifficulty = Difficulty.Practise;

        // Practice stops the minute counter and keeps the star times as they are.
        MinuteCounter.I.canCount = false;

        P_Levels.I.LoadSelectedLevel();
    }
}
