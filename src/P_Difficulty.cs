using System.Collections.Generic;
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

    // Each level gui's own star times, kept the first time a difficulty is chosen for it.
    private readonly Dictionary<LevelGui, Vector2> levelStarTimes = new Dictionary<LevelGui, Vector2>();

    /// <summary>
    /// Puts the current level's own star times back, so a difficulty scales them afresh each time.
    /// </summary>
    private void RestoreStarTimes()
    {
        LevelGui level = P_Levels.I.CurrentLevelGui;
        Vector2 starTimes;
        if (!levelStarTimes.TryGetValue(level, out starTimes))
            levelStarTimes[level] = starTimes = new Vector2(level.Star2Time, level.Star3Time);
        level.Star2Time = starTimes.x;
        level.Star3Time = starTimes.y;
    }

    private void Easy()
    {
        SelectedDifficulty = Difficulty.Easy;

        MinuteCounter.I.canCount = true;

        // Easy scales the star times by 0.8 and Hard by 1.1, so 60 s becomes 48 s or 66 s.
        RestoreStarTimes();
        P_Levels.I.CurrentLevelGui.Star2Time *= 0.8f;

        P_Levels.I.CurrentLevelGui.Star3Time *= 0.8f;

        P_Levels.I.LoadSelectedLevel();
    }

    private void Medium()
    {
        SelectedDifficulty = Difficulty.Medium;

        MinuteCounter.I.canCount = true;

        RestoreStarTimes();
        P_Levels.I.LoadSelectedLevel();
    }
    private void Hard()
    {
        SelectedDifficulty = Difficulty.Hard;

        MinuteCounter.I.canCount = true;

        RestoreStarTimes();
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
