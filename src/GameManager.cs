using System;
using System.Linq;
using UnityEngine;

namespace Howl
{
    public class GameManager : Singleton<GameManager>
    {
        [SerializeField] LetterDropoff[] _dropoffs;

        void Start()
        {
            // Subscribe
            foreach (var dropoff in _dropoffs)
            {
                dropoff.OnCompleted += EvaluateWin;
            }
        }

        void EvaluateWin(char letter)
        {
            // Win condition
            if (_dropoffs.All(x => x.Completed))
            {
                UIManager.Instance.PrintText("Thank you, thank you, thank you! I will cherish this word forever!", EndGame);
                // Return here so the progress message never replaces the closing message.
                return;
            }

            // Notify player of progress
            int remaining = _dropoffs.Count(x => !x.Completed);
            // The dropoff just finished is already completed, so four dropoffs with two done print
            // "Just 2 to go".
            UIManager.Instance.PrintText($"That's the letter <b>{letter}</b>! Just {remaining} to go.");
        }

        void EndGame()
        {
            // Application.Quit has no effect in the editor.
            Application.Quit();
        }
    }
}
