/*
 * Drives the replay of a scene's saved player reactions. LoadScene checks that the active scene
 * has a save, raises the time scale, flags the IsGameLoading condition and shows the loader. Load
 * then starts PlayerReactStack replaying its stack against every registered Interactable. During
 * the replay the stack blocks new pushes. FixedUpdate polls for the end of the replay, and
 * FinishLoading restores normal time and hides the loader.
 */
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord;
using Quadanor.Riddlord.Inventory;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Quadanor.Core.User;
using Quadanor.Riddlord.UI;

namespace Quadanor.Core.Saver
{
	public class GameBot : MonoBehaviour
    {
        public Condition IsGameLoading;
        private bool load;
        public bool isLoad { get { return load; } }
        private float loadingTime;
        private Interactable[] interactable;
        private List<Interactable> listInteractableScene;
        private List<Interactable> listInteractableUI;
        public float TimeScale = 50;
        public float LoadStepTime = 0.1f;
        /// <summary>
        /// The platform values replace the inspector value: 75 on Android, 100 elsewhere.
        /// </summary>
        private void Start()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    TimeScale = 75;
                    break;
                default:
                    TimeScale = 100;
                    break;
            }

        }
        private void Update()
        {
            //загрузка
            if (Input.GetKeyUp(KeyCode.F12) || nextStep)
            {
                // Cleared first so that one request runs one load; F12 or LoadNext can repeat the
                // replay from the stack already in memory.
                nextStep = false;

                Load();
            }
        }
        private void FixedUpdate()
        {
            // Runs only after LoadScene has set load and the replay coroutine has called EndLoad.
            if(!PlayerReactStack.GetInstance().LoadInProgress && load)
            {
                FinishLoading();
            }
        }
        private void Load()
        {
            // The saved stack is read from disk only on the first load; later calls replay what is
            // already in memory.
            if (interactable == null)
                PlayerReactStack.GetInstance().Load();
            
            interactable = ProjectInteractableListCreator.GetInstance().GetAllInteractable();
            // StartLoad blocks Push, so the replayed reactions are not recorded a second time.
            PlayerReactStack.GetInstance().StartLoad();
            StartCoroutine(PlayerReactStack.GetInstance().ApplyAllWhileLoading(interactable));
        }
        public void LoadScene()
        {
            if(PlayerReactStack.GetInstance().ifSaved(SceneManager.GetActiveScene().name))
            {
                PlayerReactStack.GetInstance().CanReplaceReact = true;
                Time.timeScale = TimeScale;
                // Scaling fixedDeltaTime with timeScale keeps physics at one step per 0.02 real
                // seconds. With TimeScale 100, each step covers 2 game seconds.
                Time.fixedDeltaTime = 0.02f * TimeScale;
                IsGameLoading.satisfied = load = true;
                LoadingFX.Instance.ShowSceneLoader(GetSceneIndex(), true, 0f);
                Load();
            }
        }
        private int GetSceneIndex()
        {
            // Maps the active scene's name to the index passed to the loader; any unlisted name
            // gives 0.
            string sceneName = SceneManager.GetActiveScene().name;
            switch (sceneName)
            {
                case "Location_01":
                    return 1;
                case "Location_02":
                    return 2;
                case "Location_03":
                    return 3;
                default:
                    return 0;
            }
        }
        //Задержка цикла после загрузки
        IEnumerator WaitAfterLoad(float TimeInSec)
        {
            // Waits in real time, so the raised time scale does not shorten the delay.
            yield return new WaitForSecondsRealtime(TimeInSec);
            FinishLoading();
        }

        private void FinishLoading()
        {
            // Restores the default time values that LoadScene changed.
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            load = false;
            IsGameLoading.satisfied = false;
            Singleton<InventoryUI>.Instance.ClosePreviewPanel();
            LoadingFX.Instance.HideSceneLoader(false, 1f);
            Debug.Log("FinishLoading complete");
        }
        bool nextStep;
        public void LoadNext()
        {
            nextStep = true;
        }
    }
}
