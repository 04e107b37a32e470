// Заглушка Google Play Games: вход и таблица рекордов в памяти
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();
        public bool signInFails; //только тест делает вход неудачным
        public Dictionary<string, long> scores = new Dictionary<string, long>();
        bool signedIn;

        public static void Activate()
        {
            Social.Active = Instance;
        }

        public ILocalUser localUser => this;

        /// <summary>
        /// Sign-in answers at once and succeeds unless signInFails is set, unlike the real Play
        /// Games sign-in, which goes through a Google account.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            signedIn = !signInFails;
            callback(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn && score > scores.GetValueOrDefault(board))
            {
                scores[board] = score;
            }
            callback(signedIn);
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("leaderboard:");
            foreach (KeyValuePair<string, long> score in scores)
            {
                Console.WriteLine("  " + score.Key + " " + score.Value);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
}
