/*
 * Drives the zodiac puzzle through its components: a ZodiacBaseRotation turned by drag events on a
 * handle, RuneController objects built by Rune, and a ZodiacPuzzleController that tracks slots,
 * placed runes and solving. Place turns the base with Drag until a rune's target angle is reached,
 * then moves the rune off the base and registers it. The controller checks the angles after each
 * turn. The second test saves a cap index per profile and checks that it is read back for the
 * right user.
 */
using System.Linq;
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.User;
using Quadanor.Riddlord.EventSystems;
using Quadanor.Riddlord.Interactions;
using Quadanor.Riddlord.Inventory.Items;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class ZodiacPuzzleTests : EngineTest
    {
        /// <summary>
        /// Set by the first test so Place and Drag can read the base angle and send drags to the
        /// handle.
        /// </summary>
        ZodiacBaseRotation m_base;
        GameObject m_handle;

        [Fact]
        public void BaseTurnsShiftSlotsAndRunesPlacedAtTheRightAngleSolve()
        {
            ProfilesManager.SetCurrentUser(ProfilesManager.CreateUser("Zodiac"));
            m_base = Inactive("Base").AddComponent<ZodiacBaseRotation>();
            m_handle = Inactive("Handle");
            m_handle.AddComponent<CircularRotationSnapping>();
            var zodiac = Inactive("Zodiac").AddComponent<ZodiacPuzzleController>();
            zodiac.OnSolved = new UnityEvent();
            int solved = 0;
            zodiac.OnSolved.AddListener(() => solved++);
            var runes = Enumerable.Range(0, 3).Select(Rune).ToList();
            zodiac.StartRunes.AddRange(runes);
            zodiac.LogicalRunes = runes.ToArray();
            zodiac.CapsOnPuzzle = new GameObject("Cap");
            zodiac.CapsOnPuzzle.transform.SetParent(runes[0].myCollider.transform);
            foreach (var go in new[] { m_base.gameObject, m_handle, zodiac.gameObject })
                go.SetActive(true);
            Engine.Frame();

            // Rune(i) gives correct angles 0, 330 and 300, so each rune starts on the base at its
            // correct angle, in slots 0 to 2.
            Assert.Equal(new[] { 0, 1, 2 }, zodiac.Runes.Select(r => r.SlotIndex));
            Assert.Equal(new[] { 0f, 330f, 300f }, zodiac.Runes.Select(r => r.CurrentAngleOnBase));
            Assert.All(runes, r => Assert.Equal(m_base.transform, r.transform.parent));
            Assert.Equal(Enumerable.Repeat(true, 12), zodiac.OccupiedSlotsOnBase);

            var stand = new GameObject("Stand").transform;
            var order = zodiac.Runes.ToList();
            Place(zodiac, order[0], 0, stand);
            int slot = order[0].SlotIndex;
            // Taking the rune off frees its slot, and one 30 degree turn moves the free slot from
            // slot to slot + 1.
            Assert.False(zodiac.OccupiedSlotsOnBase[slot]);
            Drag(30);
            Assert.True(zodiac.OccupiedSlotsOnBase[slot]);
            Assert.False(zodiac.OccupiedSlotsOnBase[slot + 1]);
            Place(zodiac, order[1], 0, stand);
            // The third rune is placed 30 degrees past its target, so the check must fail.
            Place(zodiac, order[2], 30, stand);
            zodiac.CheckAllOnPlace();
            Assert.False(zodiac.AllOnPlace);

            // A reshuffle that leaves a rune in its right place at 0 degrees.
            Random.InitState(1);
            zodiac.OnExitAreasreset();
            // 0.2 seconds of frames let the reset finish before its results are checked.
            Engine.RunFor(0.2f);
            // The reset empties the placed list, returns every rune to the base and sets the base
            // angle back to 0 without solving.
            Assert.Empty(zodiac.PlaceRunes);
            Assert.Equal(3, zodiac.Runes.Count);
            Assert.All(runes, r => Assert.Equal(m_base.transform, r.transform.parent));
            Assert.Equal(0, m_base.SnapAngle);
            Assert.Equal(0, solved);

            // With the base back at 0, each rune is placed at its exact angle, so the puzzle
            // solves once.
            foreach (var rune in zodiac.Runes.ToList())
                Place(zodiac, rune, 0, stand);
            zodiac.CheckAllOnPlace();
            Assert.True(zodiac.AllOnPlace);
            Assert.Equal(1, solved);
            // Only runes[0], whose collider holds the cap, keeps its collider enabled.
            Assert.Equal(new[] { true, false, false }, runes.Select(r => r.myCollider.enabled));
        }

        [Fact]
        public void CapChoiceIsSavedPerUserAndReadBack()
        {
            Profile first = ProfilesManager.CreateUser("CapA"), second = ProfilesManager.CreateUser("CapB");
            ProfilesManager.SetCurrentUser(first);
            var zodiac = Inactive("Zodiac").AddComponent<ZodiacPuzzleController>();
            zodiac.CapsMat = new[] { Mat(), Mat(), Mat() };
            zodiac._spritesForCaps = new[] { new Sprite(), new Sprite(), new Sprite() };
            zodiac.CapsBehindPhoto = new GameObject().AddComponent<MeshRenderer>();
            zodiac.CapsInInventory = new GameObject().AddComponent<MeshRenderer>();
            zodiac.PromtOnPicture = new GameObject().AddComponent<MeshRenderer>();
            zodiac.PromtOnPicture.sharedMaterial = Mat();
            zodiac.CapsOnPuzzle = new GameObject("Cap", typeof(MeshRenderer));
            zodiac.CapItem = ScriptableObject.CreateInstance<Item>();
            zodiac.ReactionsOfCapPickUP = new GameObject().AddComponent<ReactionCollection>();
            zodiac.LogicalRunes = Enumerable.Range(0, 3).Select(Rune).ToArray();
            zodiac.gameObject.SetActive(true);

            // Each profile saves its own index: 2 for the first user and 0 for the second.
            zodiac.randIndex = 2;
            zodiac.SaveRandomeToPref();
            SwitchUser(zodiac, second);
            zodiac.randIndex = 0;
            zodiac.SaveRandomeToPref();
            SwitchUser(zodiac, first);
            // Reading back as the first user restores 2, and the cap sprite, the cap's parent and
            // the disabled tap handler all follow index 2.
            zodiac.InitCapForZodiac();

            Assert.Equal(2, zodiac.randIndex);
            Assert.Same(zodiac._spritesForCaps[2], zodiac.CapItem.inventorySprite);
            Assert.Equal(zodiac.LogicalRunes[2].myCollider.transform, zodiac.CapsOnPuzzle.transform.parent);
            Assert.False(zodiac.LogicalRunes[2].myCollider.GetComponent<TapsEvents>().enabled);
        }

        /// <summary>
        /// Disabling the component across the profile change makes its disable and enable code run
        /// with the new user current.
        /// </summary>
        static void SwitchUser(ZodiacPuzzleController zodiac, Profile user)
        {
            zodiac.gameObject.SetActive(false);
            ProfilesManager.SetCurrentUser(user);
            zodiac.gameObject.SetActive(true);
        }

        static Material Mat() => new Material((Shader)null);

        void Place(ZodiacPuzzleController zodiac, RuneController rune, int offset, Transform stand)
        {
            // Target base angle: for correct 330, current 330 and offset 30 it is Mod(0 + 30, 360)
            // = 30. The base is turned 30 degrees at a time until it reads that angle, so the
            // angle must be a multiple of 30 that the snapping reaches.
            int angle = Mathl.Mod((int)(rune.CorrectAngle - rune.CurrentAngleOnBase) + offset, 360);
            while (m_base.SnapAngle != angle)
                Drag(30);
            // The rune is taken off the base before it is registered as placed.
            rune.transform.SetParent(stand);
            zodiac.AddRuneToList(rune);
        }

        /// <summary>
        /// A turn of the base; the scene checks the runes after each turn.
        /// </summary>
        void Drag(float dx)
        {
            // The drag reaches the drag handler on the handle object with a horizontal delta of
            // dx.
            ExecuteEvents.Execute(m_handle, new PointerEventData(null) { delta = new Vector2(dx, 0) }, ExecuteEvents.dragHandler);
            ZodiacPuzzleController.Instance.CheckAngels();
        }

        static RuneController Rune(int i)
        {
            var rune = new GameObject("Rune" + i).AddComponent<RuneController>();
            // Runes 0, 1 and 2 get correct angles 0, 330 and 300.
            rune.CorrectAngle = (360 - 30 * i) % 360;
            // The collider lives on a child with a TapsEvents component, which the cap test
            // expects to be disabled on the chosen rune.
            var collider = new GameObject("Collider" + i, typeof(BoxCollider), typeof(TapsEvents));
            collider.transform.SetParent(rune.transform, false);
            rune.myCollider = collider.GetComponent<BoxCollider>();
            return rune;
        }
    }
}
