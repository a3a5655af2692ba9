/*
 * Exercises the debug options object and the Cheats component through the Engine simulation. The
 * first test runs in a fixed order: jumping scenes through a TransitionManager, solving a puzzle,
 * saving, replaying and loading, quitting, and reading the hand and system-info options. Later
 * steps depend on earlier ones: a current user and an emptied reaction stack come before
 * SolvePuzzle, and Save comes before CopySaves and LoadStep. Dispose ends any pending load and
 * empties the shared PlayerReactStack singleton before the base reset, so stack state does not
 * leak into the next test.
 */
using System;
using System.Linq;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using Quadanor.Riddlord.Helpers;
using Quadanor.Riddlord.Interactions;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Managers;
using Quadanor.Riddlord.UI;
using SRF;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class DebugToolsTests : EngineTest
    {
        /// <summary>
        /// The reaction stack is a singleton that outlives this test object, so a load left in
        /// progress is ended and its entries cleared here.
        /// </summary>
        public override void Dispose()
        {
            PlayerReactStack.GetInstance().EndLoad();
            PlayerReactStack.GetInstance().Clear();
            base.Dispose();
        }

        [Fact]
        public void OptionsJumpSolveSaveLoadAndQuit()
        {
            var options = SROptions.Current;
            SRDebug.Instance.ShowDebugPanel();
            // No TransitionManager exists yet, so the jump only logs an error and the panel stays
            // open.
            options.LocationOne();
            Assert.Contains("Cannot find TransitionManager", Debug.Messages.Last().message);
            Assert.True(SRDebug.Instance.IsDebugPanelVisible);
            var manager = new GameObject("Transitions").AddComponent<TransitionManager>();
            // Each jump closes the panel and starts a transition. Once the manager leaves its
            // transition state, the target scene is active and the UI scene is loaded beside it.
            foreach (var (jump, scene) in new (Action, string)[] { (options.LocationOne, "Location_01"), (options.LocationTwo, "Location_02"), (options.LocationThree, "Location_03") })
            {
                SRDebug.Instance.ShowDebugPanel();
                jump();
                Assert.False(SRDebug.Instance.IsDebugPanelVisible);
                Assert.True(Engine.RunUntil(() => !manager.IsInTransition));
                Assert.Equal(scene, SceneManager.GetActiveScene().name);
                Assert.True(SceneManager.GetSceneByName("UI").isLoaded);
            }

            // A current profile and emptied stack and interactable list make the stack count
            // asserted below start from zero.
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Debugger"));
            PlayerReactStack.GetInstance().EndLoad();
            PlayerReactStack.GetInstance().Clear();
            ProjectInteractableListCreator.GetInstance().DeleteObject();
            var resolver = new GameObject("Resolver").AddComponent<ActiveObjectResolver>();
            var lever = new GameObject("Lever", typeof(ReactionCollection)).AddComponent<Interactable>();
            lever.defaultReactionCollection = lever.GetComponent<ReactionCollection>();
            // Solver and saver start inactive so their solutions and GameBot condition are set
            // before Awake. Both are then activated together, and one frame runs their start-up.
            var solver = Inactive("Solver").AddComponent<PuzzleSolver>();
            solver.Solutions = new() { new PuzzleSolver.AreaSolution { AreaName = "Hall", Interactables = new() { lever } } };
            var saver = Inactive("Saver");
            var bot = saver.AddComponent<GameBot>();
            bot.IsGameLoading = ScriptableObject.CreateInstance<Condition>();
            saver.AddComponent<Saver>();
            new GameObject("Coroutines").AddComponent<CoroutineHandler>();
            solver.gameObject.SetActive(true);
            saver.SetActive(true);
            Engine.Frame();

            // Hall becomes the active area, so SolvePuzzle applies the Hall solution; its single
            // lever leaves one entry on the stack.
            resolver.OnActiveObjectChanged.Invoke("Hall");
            options.SolvePuzzle();
            Assert.Equal(1, PlayerReactStack.GetInstance().Count);
            // CopySaves logs the saved data, which names the lever's game object.
            options.Save();
            options.CopySaves();
            Assert.Contains("\"NameGO\":\"Lever\"", Debug.Messages.Last().message);
            // Only messages logged after this count are searched, so earlier lever logs cannot
            // match.
            int logged = Debug.Messages.Count;
            options.LoadStep();
            Engine.Run(3);
            // The replayed lever is logged with its name and Location_03, the scene of the last
            // jump.
            Assert.Contains(Debug.Messages.Skip(logged), m => m.message == "Lever/-1/Location_03");
            Assert.False(PlayerReactStack.GetInstance().LoadInProgress);
            // Load needs a LoadingFX with a canvas group and load screens, all sharing one object
            // here. Loading sets the GameBot loading condition and a time scale of 100.
            var fx = Inactive("LoadingFX").AddComponent<LoadingFX>();
            fx.FXCG = fx.gameObject.AddComponent<CanvasGroup>();
            fx.FXGO = fx.Scene1_Loadscreen = fx.Scene2_Loadscreen = fx.Scene3_Loadscreen = new GameObject("Screen");
            fx.gameObject.SetActive(true);
            options.Load();
            Assert.True(bot.IsGameLoading.satisfied);
            Assert.Equal(100f, Time.timeScale);

            options.QuitGame();
            Assert.True(Application.QuitRequested);
            // The inventory layout follows the hand option, so choosing the right hand anchors it
            // on the right.
            var layout = new GameObject("Inventory", typeof(RectTransform)).AddComponent<InventoryLayout>();
            options.ChangeHand = SROptions.Hand.Right;
            Assert.Equal(InventorySide.RIGHT, layout.Anchor);
            Assert.Equal("English", options.SystemLenguage);
            Assert.Equal("Shader Model 5.0          ", options.GraphicsDeviceShaderLavel);
            // IsHiEndDevice reads the processor count: 8 gives Hi and 4 gives Low.
            SystemInfo.processorCount = 8;
            Assert.Equal("Hi", options.IsHiEndDevice);
            SystemInfo.processorCount = 4;
            Assert.Equal("Low", options.IsHiEndDevice);
        }

        [Fact]
        public void CheatsFireAtStartWhenManualAndOnApplyNow()
        {
            // With ManualInit set, the event fires once on the first frame after activation.
            // Setting ApplyNow fires it again within two frames and clears the flag.
            var cheats = Inactive("Cheats").AddComponent<Cheats>();
            cheats.Event = new UnityEvent();
            int fired = 0;
            cheats.Event.AddListener(() => fired++);
            cheats.ManualInit = true;
            cheats.gameObject.SetActive(true);
            Engine.Frame();
            Assert.Equal(1, fired);

            cheats.ApplyNow = true;
            Engine.Run(2);
            Assert.Equal(2, fired);
            Assert.False(cheats.ApplyNow);
        }
    }
}
