/*
 * Exercises the condition and reaction system. The first test loads a registered scene whose chest
 * Interactable runs the first condition collection whose required conditions hold, or a default
 * collection when none does. Its delayed reactions run directly or on a coroutine handler, and
 * each choice is pushed onto the player reaction stack, which is saved and read back as JSON. It
 * also covers an animation-complete trigger and a one-shot intro. The second test checks
 * AllConditions.CheckCondition against the current scene's list and the shared list.
 */
using System.Linq;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class InteractionTests : EngineTest
    {
        [Fact]
        public void FirstHoldingCollectionRunsElseDefaultAndTheChoiceIsPushed()
        {
            // Conditions are told apart by the number given to Cond. A Cond(1, true) in a
            // requirement therefore asks for key to be satisfied.
            Condition key = Cond(1, false), open = Cond(2, true), played = Cond(3, false);
            var all = All("Location_01", key, open);
            Resources.Register("Location_01", all);
            Resources.Register("AllConditions", All("AllConditions"));
            var user = ProfilesManager.CreateUser("Tester");
            ProfilesManager.SetCurrentUser(user);
            // The reaction stack is a shared instance, so it is emptied before the scene produces
            // any reactions.
            PlayerReactStack.GetInstance().EndLoad();
            PlayerReactStack.GetInstance().Clear();
            int fired = 0, intros = 0;
            // Fires its counter 1 second after reacting, and it is scheduled on the
            // CoroutineHandler rather than on its own collection.
            var onHandler = Delayed<EventReaction>(1f, true);
            onHandler.eventToTrigger = Counter(() => fired++);
            var intro = Delayed<EventReaction>(0f, false);
            intro.eventToTrigger = Counter(() => intros++);
            // Turns the Door object on 0.5 seconds after reacting.
            var openDoor = Delayed<GameObjectReaction>(0.5f, false);
            openDoor.activeState = true;
            Interactable chest = null;
            ReactionCollection second = null;
            GameObject introGo = null;
            EventOnAnimationComplete lid = null;
            // Every object is created inactive and all roots except Door are activated at the end,
            // so components start with their fields set and the door starts hidden.
            SceneManager.RegisterScene("Location_01", s =>
            {
                new GameObject("Handler").AddComponent<CoroutineHandler>();
                Inactive("Resetter").AddComponent<DataResetter>().resettableScriptableObjects = new ResettableScriptableObject[] { all };
                openDoor.gameObject = Inactive("Door");
                var go = Inactive("Chest");
                chest = go.AddComponent<Interactable>();
                second = Collection(go.transform, Set(open, true), openDoor, onHandler);
                // The first collection needs key (number 1) satisfied and the second needs open
                // (number 2) unsatisfied. Index 1 in the saved stack refers to the second
                // collection.
                chest.conditionCollections = new[] { When(Collection(go.transform, Set(open, false)), Cond(1, true)), When(second, Cond(2, false)) };
                chest.defaultReactionCollection = Collection(go.transform, Set(key, true));
                introGo = Inactive("Intro");
                introGo.AddComponent<ReactionCollection>().reactions = new Reaction[] { intro };
                introGo.AddComponent<ActivationScript>();
                lid = Inactive("Lid").AddComponent<EventOnAnimationComplete>();
                lid.m_Animation = lid.gameObject.AddComponent<Animation>();
                lid.ClipToPlay = new AnimationClip { length = 2f };
                lid.Interaction = chest;
                lid.AnimationCondition = played;
                foreach (GameObject root in s.GetRootGameObjects().Where(g => g.name != "Door"))
                    root.SetActive(true);
            });
            SceneManager.LoadScene("Location_01");
            Engine.Run(2);
            // open was created satisfied but must be unsatisfied once the scene has started, and
            // the intro has run exactly once.
            Assert.False(open.satisfied);
            Assert.Equal(1, intros);

            // key is unsatisfied, so the first collection is skipped and the second runs. It sets
            // open at once, shows the door at 0.5 seconds and fires the handler event at 1 second.
            chest.Interact();
            Assert.True(open.satisfied);
            Engine.RunFor(0.4f);
            Assert.False(openDoor.gameObject.activeSelf);
            Engine.RunFor(0.2f);
            Assert.True(openDoor.gameObject.activeSelf);
            Assert.Equal(0, fired);
            // Disabling the collection's object does not stop onHandler, because it runs on the
            // CoroutineHandler. It fires by 0.4 + 0.2 + 0.5 = 1.1 seconds.
            second.gameObject.SetActive(false);
            Engine.RunFor(0.5f);
            Assert.Equal(1, fired);

            // The lid clip lasts 2 seconds, and on completion the chest is interacted with again
            // and played is set. With key unsatisfied and open satisfied, no collection matches,
            // so the default collection sets key.
            lid.PlayAnimation();
            Engine.RunFor(1.9f);
            Assert.False(key.satisfied || played.satisfied);
            Engine.RunFor(0.2f);
            Assert.True(key.satisfied && played.satisfied);

            // Re-enabling Intro does not run its reaction a second time.
            introGo.SetActive(false);
            introGo.SetActive(true);
            Engine.Run(2);
            Assert.Equal(1, intros);

            PlayerReactStack.GetInstance().Save();
            // Each saved entry holds the scene, the object name and the index of the chosen
            // collection, with -1 for the default, in the order the choices were made.
            var saved = ((MetaPlayerReact)MetaSerializer.DeserializeFromJson<MetaPlayerReact>(user.UserID + "PlayerReact/Location_01", "PlayerReactions")).PlayerReactions;
            Assert.Equal(new[] { "Location_01/Chest:1", "Location_01/Chest:-1" }, saved.Select(r => r.Scene + "/" + r.NameGO + ":" + r.NumConditions));
        }

        [Fact]
        public void CheckConditionReadsTheSceneListThenTheSharedList()
        {
            // Location_01 lists number 2 twice with opposite states, and number 3 appears in both
            // lists with different states.
            var scene = All("Location_01", Cond(1, true), Cond(2, false), Cond(2, true), Cond(3, true));
            var shared = All("AllConditions", Cond(3, false), Cond(4, true));
            Resources.Register("Location_01", scene);
            Resources.Register("AllConditions", shared);
            Resources.Register("Location_02", All("Location_02", Cond(1, false)));
            SceneManager.RegisterScene("Location_01", _ => { });
            SceneManager.RegisterScene("Location_02", _ => { });
            SceneManager.LoadScene("Location_01");
            Engine.Frame();

            // Instance is the current scene's list and InstanceOriginal is the shared list.
            Assert.Same(scene, AllConditions.Instance);
            Assert.Same(shared, AllConditions.InstanceOriginal);
            Assert.True(AllConditions.CheckCondition(Cond(1, true)));
            Assert.False(AllConditions.CheckCondition(Cond(1, false)));
            Assert.True(AllConditions.CheckCondition(Cond(2, true)));
            Assert.False(AllConditions.CheckCondition(Cond(2, false)));
            Assert.True(AllConditions.CheckCondition(Cond(3, false)));
            Assert.True(AllConditions.CheckCondition(Cond(4, true)));
            // Number 5 is in neither list, so the check is false whichever state is asked for.
            Assert.False(AllConditions.CheckCondition(Cond(5, true)));
            Assert.False(AllConditions.CheckCondition(Cond(5, false)));

            // Changing an entry in the scene list changes the next answer, so lookups read the
            // live assets.
            scene.conditions[0].satisfied = false;
            Assert.True(AllConditions.CheckCondition(Cond(1, false)));

            // After Location_02 loads, Instance is that scene's list, and number 2, which only
            // Location_01 defined, no longer reports satisfied.
            SceneManager.LoadScene("Location_02");
            Engine.Frame();
            Assert.Equal("Location_02", AllConditions.Instance.name);
            Assert.False(AllConditions.CheckCondition(Cond(2, true)));
        }

        private static AllConditions All(string name, params Condition[] conditions)
        {
            var all = ScriptableObject.CreateInstance<AllConditions>();
            all.name = name;
            all.conditions = conditions;
            return all;
        }

        /// <summary>
        /// delay is in seconds. UseCoroutineHandler set to true schedules the reaction on the
        /// scene's CoroutineHandler.
        /// </summary>
        private static T Delayed<T>(float delay, bool onHandler) where T : DelayedReaction
        {
            var r = ScriptableObject.CreateInstance<T>();
            r.delay = delay;
            r.UseCoroutineHandler = onHandler;
            return r;
        }

        private static ConditionReaction Set(Condition condition, bool satisfied)
        {
            var r = ScriptableObject.CreateInstance<ConditionReaction>();
            r.condition = condition;
            r.satisfied = satisfied;
            return r;
        }

        private static UnityEvent Counter(UnityAction call)
        {
            var e = new UnityEvent();
            e.AddPersistentListener(call);
            return e;
        }

        private static ReactionCollection Collection(Transform parent, params Reaction[] reactions)
        {
            // Created inactive and activated only after its reactions are assigned, so it starts
            // with them.
            var rc = Inactive("Reactions", parent).AddComponent<ReactionCollection>();
            rc.reactions = reactions;
            rc.gameObject.SetActive(true);
            return rc;
        }

        /// <summary>
        /// Pairs a reaction collection with the conditions an Interactable checks before choosing
        /// it.
        /// </summary>
        private static ConditionCollection When(ReactionCollection reactions, params Condition[] required)
        {
            var cc = ScriptableObject.CreateInstance<ConditionCollection>();
            cc.requiredConditions = required;
            cc.reactionCollection = reactions;
            return cc;
        }
    }
}
