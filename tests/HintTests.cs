/*
 * Runs the hint flow on the test engine. A profile and the achievement watcher are set up so that
 * using help can be recorded. A Hint with three localized stages and a picture container is
 * created, and the inventory's pin marker is checked as its progress image fills over simulated
 * time and as clicks show each stage in a popup. The second test checks that hint activators raise
 * enable and disable events, from the active-object resolver and from a collider's enabled flag,
 * and that reactions aimed at them stop further events.
 */
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Localization;
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HintTests : EngineTest
    {
        [Fact]
        public void MarkerFillsAndClickShowsLocalizedHintsCountingHelpUsed()
        {
            // Empties the profile-change event so that only the user created here is observed when
            // it becomes current.
            ProfilesManager.OnCurrentProfileChanged.RemoveAllListeners();
            Profile user = ProfilesManager.CreateUser("Hinted");
            ProfilesManager.SetCurrentUser(user);
            var transitions = new GameObject("Transitions").AddComponent<TransitionManager>();
            AchievementWatcher.Instance.Init();
            AchievementWatcher.Instance.Load();
            // The scene-loaded event is raised directly, with no real scene load.
            transitions.OnSceneLoadedEvent.Invoke(TransitionManager.Scenes.Location_01);

            PopUpManager popUp = BuildPopUpManager();
            PinHintMarker marker = BuildMarker();
            var sprites = new[] { Sprite.Create(null, default, default), Sprite.Create(null, default, default) };
            var go = Inactive("Hint");
            var hint = go.AddComponent<Hint>();
            hint.FirstHint = Localization("Look under the carpet near the door");
            hint.SecondHint = Localization("Picture");
            hint.ThirdHint = Localization("Use the key");
            go.AddComponent<HintPictureContainer>().PictureContainer = sprites;
            go.SetActive(true);
            Engine.Frame();

            // The timer starts here, and the engine advances in 0.25 second steps.
            hint.StartTimer();
            Engine.RunFor(30f, 0.25f);
            Assert.True(marker.gameObject.activeSelf);
            // Near half filled after 30 seconds, so the assertions take a full charge to last
            // about 60 seconds.
            Assert.InRange(marker.ProgressImage.fillAmount, 0.49f, 0.51f);
            Assert.False(marker.HintOn.activeSelf);
            // Another 31 seconds pushes the total past 60, so the fill is expected at exactly 1
            // and the HintOn indicator turns on.
            Engine.RunFor(31f, 0.25f);
            Assert.Equal(1f, marker.ProgressImage.fillAmount);
            Assert.True(marker.HintOn.activeSelf);

            // The first click shows the first stage. The expected title has a line break inserted
            // into the long text, and the achievements JSON saved for this user must then hold
            // HelpUsed set to true.
            marker.InvokeHint();
            Assert.True(popUp.Panel.activeSelf);
            Assert.Equal("Look under the\ncarpet near the door", popUp.Title.text);
            Assert.Contains("\"HelpUsed\":true", MetaSerializer.GetJson(user.UserID + "Achievements", "Achievements"));
            // One frame after the click the marker is back to empty with its indicator off.
            Engine.Frame();
            Assert.Equal(0f, marker.ProgressImage.fillAmount);
            Assert.False(marker.HintOn.activeSelf);

            // The second stage's text is not shown as a title. The popup shows the second sprite
            // of the picture container and an empty title instead.
            marker.InvokeHint();
            Assert.Same(sprites[1], popUp.Icon.sprite);
            Assert.Equal("", popUp.Title.text);

            // The third stage shows its text and clears the icon left by the second stage.
            marker.InvokeHint();
            Assert.Equal("Use the key", popUp.Title.text);
            Assert.Null(popUp.Icon.sprite);
            // Only 1.5 seconds later the indicator is on again, far sooner than the 60 second
            // charge seen before the first click.
            Engine.RunFor(1.5f, 0.25f);
            Assert.True(marker.HintOn.activeSelf);
            // Blanking the title first proves that this click writes it again, and the third hint
            // is shown once more.
            popUp.Title.text = "";
            marker.InvokeHint();
            Assert.Equal("Use the key", popUp.Title.text);
        }

        [Fact]
        public void ActivatorsRaiseTheirEventsAndListenerTurnsThemOn()
        {
            var resolver = new GameObject("Resolver").AddComponent<ActiveObjectResolver>();
            var area = new GameObject("Desk");
            var go = Inactive("ResolveActivator");
            var resolve = go.AddComponent<HintActivatorResolveObject>();
            resolve.ActivateObject = area;
            string heard = "";
            resolve.OnEnableObject = Event(() => heard += "+");
            resolve.OnDisableObject = Event(() => heard += "-");
            var listener = new GameObject("Listener").AddComponent<HintListener>();
            listener.HintActivators = new[] { resolve };

            // ListeneredAll turns the activator objects on, which the activeSelf check confirms.
            listener.ListeneredAll();
            Assert.True(go.activeSelf);
            // Naming the assigned area raises the enable event and naming any other object raises
            // the disable event, which gives "+-".
            resolver.OnActiveObjectChanged.Invoke("Desk");
            resolver.OnActiveObjectChanged.Invoke("Shelf");
            Assert.Equal("+-", heard);

            var box = new GameObject("Box").AddComponent<BoxCollider>();
            var colliderGo = Inactive("ColliderActivator");
            var activator = colliderGo.AddComponent<HintActivatorCollider>();
            activator.collider = box;
            activator.OnColliderEnabled = Event(() => heard += "on");
            activator.OnColliderDisabled = Event(() => heard += "off");
            colliderGo.SetActive(true);
            Engine.Frame();
            // Cleared after the first active frame so that only the two toggles below are
            // recorded.
            heard = "";
            // Each change of the collider's enabled flag is seen on a frame, so disabling and then
            // re-enabling yields "off" followed by "on".
            box.enabled = false;
            Engine.Frame();
            box.enabled = true;
            Engine.Frame();
            Engine.Frame();
            Assert.Equal("offon", heard);

            var host = new GameObject("Reactions").AddComponent<ReactionCollection>();
            var offCollider = ScriptableObject.CreateInstance<HintActivatorReaction>();
            offCollider.HintActivator = activator;
            var offResolve = ScriptableObject.CreateInstance<HintActivatorResolveObjectReaction>();
            offResolve.HintActivator = resolve;
            host.reactions = new Reaction[] { offCollider, offResolve };
            Engine.Frame();
            // React runs both reactions, which switch the two activators off. After that, neither
            // the collider change nor naming Desk again adds to heard, which stays "offon".
            host.React();
            Engine.Frame();
            box.enabled = false;
            Engine.Frame();
            resolver.OnActiveObjectChanged.Invoke("Desk");
            Assert.Equal("offon", heard);
        }

        /// <summary>
        /// Wraps the action in a new UnityEvent as a persistent listener, so Invoke calls it.
        /// </summary>
        static UnityEvent Event(UnityAction action)
        {
            var e = new UnityEvent();
            e.AddPersistentListener(action);
            return e;
        }

        /// <summary>
        /// Builds a two-language asset in which each JSON line carries its index before the
        /// underscore. The second language is the default one (LocalizationTests asserts this), so
        /// the English text given here is what the hints show.
        /// </summary>
        static ScriptableLocalization Localization(string english)
        {
            var loc = ScriptableObject.CreateInstance<ScriptableLocalization>();
            loc.AddLanguages(new[] { "{\"line\":[\"0_x\"]}", "{\"line\":[\"0_" + english + "\"]}" });
            return loc;
        }

        /// <summary>
        /// Builds an inactive InventoryUI holding the PinHintMarker child, its progress Image and
        /// an inactive HintOn child. The root is activated only after every field is set, so the
        /// components start with them assigned.
        /// </summary>
        static PinHintMarker BuildMarker()
        {
            var go = Inactive("InventoryUI");
            var ui = go.AddComponent<InventoryUI>();
            var markerGo = Inactive("PinHintMarker", go.transform);
            ui.PinHintMarker = markerGo.AddComponent<PinHintMarker>();
            ui.PinHintMarker.ProgressImage = markerGo.AddComponent<Image>();
            ui.PinHintMarker.HintOn = Inactive("HintOn", markerGo.transform);
            ui.PinHintMarker.OnClick = new UnityEvent();
            go.SetActive(true);
            return ui.PinHintMarker;
        }
    }
}
