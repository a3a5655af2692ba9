/*
 * Groups debug helpers: solving the current puzzle through the PuzzleSolver singleton, and saving,
 * loading or step-loading through the Saver instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Quadanor.Core.Saver;
using Quadanor.Core;
using Quadanor.Riddlord.Managers;

namespace Quadanor.Riddlord.Helpers
{
    public class HotKeyDebug : MonoBehaviour
    {
        void Start()
        {
            
        }

        void Update()
        {
        }

        private void SolvePuzzle()
        {
            // With no PuzzleSolver singleton present, nothing is solved.
            if (Singleton<PuzzleSolver>.Instance != null)
            {
                Singleton<PuzzleSolver>.Instance.Solve();
            }
        }

        private void Save()
        {
            Saver.GetInstance().Save();
        }

        private void Load()
        {
            Saver.GetInstance().Load();
        }

        private void LoadStep()
        {
            Saver.GetInstance().LoadStep();
        }
    }
}
