/*
 * Holds a serializable list of highscore entries, each pairing an id string and a nickname with an
 * integer score.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Leaderboard
{
    /// <summary>
    /// Starts empty rather than null, so callers can add or iterate at once.
    /// </summary>
    public List <Highscore>Highscores = new List<Highscore>();

    public class Highscore
    {
        public string Pid;
        public string Nickname;
        public int Score;

        public Highscore()
        {
            
        }
        public Highscore(string pid, string nickname, int score)
        {
            Pid = pid;
            Nickname = nickname;
            Score = score;
        }
    }

}
