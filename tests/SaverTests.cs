/*
 * Exercises Saver, FirstSaveScene and ComponentSaver on a scene built by LoadLocation.
 * Interactions are recorded per user and scene and read back through Saved. Load replays them
 * quickly behind LoadingFX, with a raised time scale and a loading condition; LoadStep replays
 * them at normal speed. ComponentSaver round-trips a GameObject's active state, transform and
 * BoxCollider, plus an AllConditions asset. The constructor gives each test a fresh current user
 * and an emptied reaction stack before any scene exists.
 */
using System.IO;
using System.Linq;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using Quadanor.Riddlord.Interactions;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SaverTests : EngineTest
    {
        /// <summary>
        /// The lever sets open, GameBot receives loading as IsGameLoading, and CubeLoading receives
        /// cubeSolved.
        /// </summary>
        private readonly Condition open, loading, cubeSolved;
        private readonly Profile user;
        /// <summary>
        /// These are assigned inside the scene builder, so each reload of Location_01 points them
        /// at the new scene's objects.
        /// </summary>
        private Saver saver;
        private LoadingFX fx;
        private GameObject door;
        private Interactable lever, cube, plain;
        private FirstSaveScene firstSave;
        private int firstSaves;

        public SaverTests()
        {
            open = Cond(1, false);
            loading = Cond(0, false);
            cubeSolved = Cond(0, false);
            user = ProfilesManager.CreateUser("Saver");
            ProfilesManager.SetCurrentUser(user);
            // The stack comes from GetInstance, so it is ended and cleared here rather than left
            // in whatever state earlier code gave it.
            PlayerReactStack.GetInstance().EndLoad();
            PlayerReactStack.GetInstance().Clear();
        }

        [Fact]
        public void SaveWritesTheInteractionsPerUserAndScene()
        {
            LoadLocation();
            Assert.False(Saver.ifSaved("Location_01"));
            // No save exists yet, so EventSave fires: the counter rises and Saver.Save runs.
            // Nothing has been interacted with, so the stored list is empty.
            firstSave.CreateFirstSave();
            Assert.Equal(1, firstSaves);
            Assert.Empty(Saved());

            lever.Interact();
            cube.Interact();
            // The write is absent at 0.9 s and present by 1.1 s. Each record pairs the object name
            // with the collection that ran: 0 for the lever's first condition collection, -1 for
            // the cube's default collection.
            Engine.RunFor(0.9f);
            Assert.Empty(Saved());
            Engine.RunFor(0.2f);
            Assert.Equal(new[] { "Lever:0", "CubeSolvedInteraction:-1" }, Saved().Select(r => r.NameGO + ":" + r.NumConditions));
            Assert.True(Saver.ifSaved("Location_01"));
            Assert.False(Saver.ifSaved("Location_02"));
            // Now that a save exists, EventSave does not fire again; it fires once more only after
            // Delete.
            firstSave.CreateFirstSave();
            Assert.Equal(1, firstSaves);

            // Saves are keyed by user, so another user sees none for the same scene.
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Other"));
            Assert.False(Saver.ifSaved("Location_01"));
            ProfilesManager.SetCurrentUser(user);
            Saver.Delete("Location_01");
            Assert.False(Saver.ifSaved("Location_01"));
            firstSave.CreateFirstSave();
            Assert.Equal(2, firstSaves);
        }

        [Fact]
        public void LoadReplaysTheSaveFastBehindTheLoader()
        {
            LoadLocation();
            lever.Interact();
            plain.Interact();
            cube.Interact();
            // 2.1 s covers the door reaction's 2 s delay.
            Engine.RunFor(2.1f);
            Assert.True(door.activeSelf);
            Assert.False(cubeSolved.satisfied);

            SceneManager.LoadScene("Location_01");
            Engine.Run(2);
            // The fresh scene starts with open false and its own door hidden, while cubeSolved now
            // reads satisfied.
            Assert.False(open.satisfied || door.activeSelf);
            Assert.True(cubeSolved.satisfied);
            saver.Load();
            // Load multiplies the time scale by 100 and scales fixedDeltaTime with it, 0.02 × 100
            // = 2. Physics therefore still steps 100 / 2 = 50 times per real second, as at normal
            // speed.
            Assert.Equal(100f, Time.timeScale);
            Assert.Equal(2f, Time.fixedDeltaTime, 4);
            Assert.True(loading.satisfied && Saver.isLoading && fx.Scene1_Loadscreen.activeSelf);
            Engine.Frame();
            // One frame later the FX object is shown at full alpha.
            Assert.True(fx.FXGO.activeSelf);
            Assert.Equal(1f, fx.FXCG.alpha);
            Assert.True(Engine.RunUntil(() => door.activeSelf, 5));
            Assert.True(open.satisfied);
            // The replay ends by restoring timeScale 1 and fixedDeltaTime 0.02 and clearing
            // loading, with no exception logged. The FX object is gone 2.1 s later.
            Assert.True(Engine.RunUntil(() => !Saver.isLoading, 120));
            Assert.DoesNotContain(Debug.Messages, m => m.type == LogType.Exception);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0.02f, Time.fixedDeltaTime, 4);
            Assert.False(loading.satisfied);
            Engine.RunFor(2.1f);
            Assert.False(fx.FXGO.activeSelf);

            SceneManager.LoadScene("Location_01");
            Engine.Frame();
            // LoadStep sets open at once but leaves the door to its full 2 s delay, and changes
            // neither the time scale nor the FX.
            saver.LoadStep();
            Engine.Frame();
            Assert.True(open.satisfied);
            Assert.False(door.activeSelf);
            Engine.RunFor(2.1f);
            Assert.True(door.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(fx.FXGO.activeSelf);
        }

        [Fact]
        public void ComponentSaverRestoresObjectsCollidersAndConditions()
        {
            var crate = new GameObject("Crate");
            var box = crate.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0f, 1f, 0f);
            box.size = new Vector3(2f, 3f, 4f);
            crate.transform.position = new Vector3(1f, 2f, 3f);
            crate.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            crate.transform.localScale = new Vector3(2f, 2f, 2f);
            var all = All(Cond(1, true), Cond(2, false));
            ComponentSaver.Save("Crate", crate);
            ComponentSaver.Save("Location_01", all);
            Assert.True(File.Exists(Path.Combine(DataPath, "MetaData", "Crate", "BoxCollider.json")));

            // Every saved value is disturbed and the second condition flipped to true, so the load
            // must overwrite rather than merge.
            crate.SetActive(false);
            crate.transform.position = Vector3.zero;
            crate.transform.rotation = Quaternion.identity;
            crate.transform.localScale = Vector3.one;
            box.enabled = box.isTrigger = false;
            box.center = box.size = Vector3.zero;
            all.Reset();
            all.conditions[1].satisfied = true;
            ComponentSaver.Load("Crate", crate);
            ComponentSaver.Load("Location_01", all);

            Assert.True(crate.activeSelf);
            Assert.Equal(new Vector3(1f, 2f, 3f), crate.transform.position);
            // Unity's Quaternion == allows a small tolerance, so the rotation is compared with it
            // rather than exactly.
            Assert.True(crate.transform.rotation == Quaternion.Euler(0f, 90f, 0f));
            Assert.Equal(new Vector3(2f, 2f, 2f), crate.transform.localScale);
            Assert.True(box.enabled && box.isTrigger);
            Assert.Equal(new Vector3(0f, 1f, 0f), box.center);
            Assert.Equal(new Vector3(2f, 3f, 4f), box.size);
            Assert.Equal(new[] { true, false }, all.conditions.Select(c => c.satisfied));

            var bare = new GameObject("Bare");
            ComponentSaver.Save("Bare", bare);
            bare.AddComponent<BoxCollider>();
            // Loading a save made without a collider removes the collider added since. The Frame
            // lets that destruction take effect, and Unity's overloaded == null is what reports a
            // destroyed component.
            ComponentSaver.Load("Bare", bare);
            Engine.Frame();
            Assert.True(bare.GetComponent<BoxCollider>() == null);
        }

        private MetaReact[] Saved()
        {
            // Reactions are stored under the user ID followed by PlayerReact/Location_01, which
            // keeps them apart per user.
            return ((MetaPlayerReact)MetaSerializer.DeserializeFromJson<MetaPlayerReact>(user.UserID + "PlayerReact/Location_01", "PlayerReactions")).PlayerReactions;
        }

        private void LoadLocation()
        {
            // open is the only condition in the location's set; an empty set is registered as
            // AllConditions.
            var all = All(open);
            Resources.Register("Location_01", all);
            Resources.Register("AllConditions", All());
            // The builder runs on every LoadScene. Objects start inactive so all wiring is done
            // before their Awake or OnEnable. Every root except the door is then activated,
            // leaving the door for its reaction.
            SceneManager.RegisterScene("Location_01", s =>
            {
                var saverGo = Inactive("Saver");
                saverGo.AddComponent<GameBot>().IsGameLoading = loading;
                saver = saverGo.AddComponent<Saver>();
                Inactive("Handler").AddComponent<CoroutineHandler>();
                Inactive("Resetter").AddComponent<DataResetter>().resettableScriptableObjects = new ResettableScriptableObject[] { all };
                Inactive("Interactables").AddComponent<InteractableListParcer>().transforms = new Transform[0];
                Inactive("InventoryUI").AddComponent<InventoryUI>().PreviewPanel = Inactive("Preview");
                fx = Inactive("LoadingFX").AddComponent<LoadingFX>();
                fx.FXCG = fx.gameObject.AddComponent<CanvasGroup>();
                fx.FXCG.alpha = 0f;
                fx.FXGO = Inactive("FX", fx.transform);
                fx.Scene1_Loadscreen = Inactive("Loadscreen1", fx.FXGO.transform);
                fx.Scene2_Loadscreen = Inactive("Loadscreen2", fx.FXGO.transform);
                fx.Scene3_Loadscreen = Inactive("Loadscreen3", fx.FXGO.transform);
                var openDoor = ScriptableObject.CreateInstance<GameObjectReaction>();
                openDoor.gameObject = door = Inactive("Door");
                openDoor.activeState = true;
                openDoor.delay = 2f;
                var setOpen = ScriptableObject.CreateInstance<ConditionReaction>();
                setOpen.condition = open;
                setOpen.satisfied = true;
                var required = Cond(1, false);
                // The lever's reactions sit behind a condition collection that requires a freshly
                // made condition; the cube's default collection holds only a SaveReaction.
                lever = Interactable("Lever", ActiveCollection(setOpen, openDoor), required);
                plain = Inactive("Plain").AddComponent<Interactable>();
                cube = Interactable("CubeSolvedInteraction", ActiveCollection(ScriptableObject.CreateInstance<SaveReaction>()));
                Inactive("Cube").AddComponent<CubeLoading>().CubeSolvedInSave = cubeSolved;
                firstSave = Inactive("FirstSave").AddComponent<FirstSaveScene>();
                firstSave.EventSave = new UnityEvent();
                firstSave.EventSave.AddPersistentListener(() => firstSaves++);
                // Persistent listeners run in order: the counter first, then Saver.Save.
                firstSave.EventSave.AddPersistentListener(saver.Save);
                foreach (GameObject root in s.GetRootGameObjects().Where(g => g != door))
                    root.SetActive(true);
            });
            SceneManager.LoadScene("Location_01");
            Engine.Frame();
        }

        private static Interactable Interactable(string name, ReactionCollection reactions, params Condition[] required)
        {
            var interactable = Inactive(name).AddComponent<Interactable>();
            // Passing false keeps the collection's local transform, so it sits at the
            // interactable's origin.
            reactions.transform.SetParent(interactable.transform, false);
            // With no required conditions, the collection becomes the default one, recorded as -1.
            // Otherwise it is wrapped in one ConditionCollection, recorded as index 0.
            if (required.Length == 0)
                interactable.defaultReactionCollection = reactions;
            else
            {
                var when = ScriptableObject.CreateInstance<ConditionCollection>();
                when.requiredConditions = required;
                when.reactionCollection = reactions;
                interactable.conditionCollections = new[] { when };
            }
            return interactable;
        }

        private static ReactionCollection ActiveCollection(params Reaction[] reactions)
        {
            // Unlike Inactive, new GameObject starts active, so the collection is live as soon as
            // its parent is.
            var rc = new GameObject("Reactions").AddComponent<ReactionCollection>();
            rc.reactions = reactions;
            return rc;
        }

        private static AllConditions All(params Condition[] conditions)
        {
            var all = ScriptableObject.CreateInstance<AllConditions>();
            // The name matches the key LoadLocation registers each set under: empty sets as
            // AllConditions, others as Location_01.
            all.name = conditions.Length == 0 ? "AllConditions" : "Location_01";
            all.conditions = conditions;
            return all;
        }
    }
}
