using System;
using System.Reflection;
using Xunit;

public class BratalinTests : GameTest
{
    private static BratalinAPI Api { get { return BratalinAPI.I; } }

    public BratalinTests()
    {
        StartServices();
        Start("Level1");
    }

    [Fact]
    public void PostedScoresReadBackBestFirstWithinTheLimit()
    {
        int posted = 0, postEvents = 0;
        HighScore[] read = null, readByEvent = null;
        Api.PostHighscoresSuccess += () => postEvents++;
        Api.GetHighscoresSuccess += scores => readByEvent = scores;
        foreach (var score in new[] { new HighScore("Ann", 10), new HighScore("Bob", 30), new HighScore("Cy", 20), new HighScore("Dee", 5) })
            Api.PostHighscores(score, 1, () => posted++);
        Api.PostHighscores(new HighScore("Eve", 99), 2);
        Do("wait 0.2");
        // A limit of 3 on level 1 gives the best three, highest first: Bob 30, Cy 20, Ann 10.
        // Dee's 5 falls outside the limit, and Eve's 99 belongs to level 2.
        Api.GetHighscores(1, 3, scores => read = scores);
        Do("wait 0.2");

        Assert.Equal(4, posted);
        Assert.Equal(5, postEvents);
        Assert.Equal(new[] { "Bob 30", "Cy 20", "Ann 10" }, Array.ConvertAll(read, s => s.User + " " + s.Score));
        Assert.Same(read, readByEvent);
    }

    [Fact]
    public void EmptyLevelFailsWithNoHighscoresYet()
    {
        Exception error = null, byEvent = null;
        Api.GetHighscoresFail += e => byEvent = e;
        Api.GetHighscores(7, 10, null, e => error = e);
        Do("wait 0.2");

        Assert.Equal("No highscores posted yet! Play the game and be the first!", error.Message);
        Assert.Same(error, byEvent);
    }

    [Fact]
    public void WrongKeyFailsPostAndGetWithWrongAuth()
    {
        // Reflection overwrites the private key on the singleton, so both requests below are
        // signed with a key the server refuses.
        typeof(BratalinAPI).GetField("_secretKey", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Api, "wrong");
        Exception getError = null, getEvent = null, postError = null, postEvent = null;
        Api.GetHighscoresFail += e => getEvent = e;
        Api.PostHighscoresFail += e => postEvent = e;
        Api.PostHighscores(new HighScore("Ann", 10), 1, null, e => postError = e);
        Api.GetHighscores(1, 10, null, e => getError = e);
        Do("wait 0.2");

        Assert.Equal("WrongAuth", getError.Message);
        Assert.Same(getError, getEvent);
        Assert.Equal("WrongAuth", postError.Message);
        Assert.Same(postError, postEvent);
    }

    [Fact]
    public void UserNameOtherThanLettersAndDigitsIsRefusedBeforeSending()
    {
        bool called = false;
        var refused = Assert.Throws<Exception>(() => Api.PostHighscores(new HighScore("Ann Lee", 10), 1, () => called = true, e => called = true));
        Assert.Contains("Invalid field value: 'Ann Lee'", refused.Message);
        Do("wait 0.2");

        Assert.False(called);
        // The name is refused by a thrown exception before any request starts. No callback runs,
        // nothing logs processing, and level 1 still has no scores afterwards.
        Assert.DoesNotContain("Processing begun", Output.ToString());
        Exception error = null;
        Api.GetHighscores(1, 10, null, e => error = e);
        Do("wait 0.2");
        Assert.StartsWith("No highscores posted yet!", error.Message);
    }
}
