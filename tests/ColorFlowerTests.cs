/*
 * Two puzzle tests driven by pointer clicks sent straight to objects. In the body test, pairs of
 * clicks attach elements to a base sphere: planes are refused until all seven spheres are placed,
 * planes are then taken by Order, and OnSolved fires once. In the top test, the player picks a
 * petal by clicking it and then clicks its slot. The petal moves up into the slot and is
 * destroyed, the slot's renderer takes its place, and the puzzle is solved once both petals land.
 * Pair waits one second after each pair of clicks so the placement can end first.
 */
using System.Collections.Generic;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class ColorFlowerTests : EngineTest
    {
        static void Click(Component target)
        {
            ExecuteEvents.Execute(target.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        }

        static ColorFlowerBodyElement BodyElement(Transform flower, ColorFlowerElementType type, int order)
        {
            // Each element is named after its type and order, and it gets a BoxCollider that
            // placing is expected to disable.
            var element = new GameObject(type + "" + order, typeof(BoxCollider)).AddComponent<ColorFlowerBodyElement>();
            element.transform.SetParent(flower, false);
            element.Type = type;
            element.Order = order;
            // The 0.25-second placement clip is well within the one second that Pair waits.
            element.PlacementAnimation = new AnimationClip { length = 0.25f };
            return element;
        }

        [Fact]
        public void BodyTakesSevenSpheresThenPlanesInOrder()
        {
            var flower = Inactive("ColorFlowerBody");
            var solver = flower.AddComponent<ColorFlowerBodySolver>();
            solver.Animation = flower.AddComponent<Animation>();
            solver.SelectedElements = new List<ColorFlowerBodyElement>();
            solver.OnSolved = new UnityEvent();
            int solved = 0;
            solver.OnSolved.AddListener(() => solved++);
            var body = BodyElement(flower.transform, ColorFlowerElementType.Sphere, 0);
            // Base marks the sphere that others are paired with, and placed spheres end up as its
            // children.
            body.Base = true;
            var spheres = new List<ColorFlowerBodyElement>();
            var planes = new List<ColorFlowerBodyElement>();
            for (int i = 1; i <= 7; i++)
            {
                spheres.Add(BodyElement(flower.transform, ColorFlowerElementType.Sphere, i));
                planes.Add(BodyElement(flower.transform, ColorFlowerElementType.Plane, i));
            }
            flower.SetActive(true);
            // One frame lets the solver start before any clicks.
            Engine.Frame();

            void Pair(Component first, Component second)
            {
                Click(first);
                Click(second);
                Engine.RunFor(1f);
            }

            // A plane offered while spheres are still expected is refused.
            Pair(body, planes[0]);
            Assert.False(planes[0].IsPlaced);
            // The order of the two clicks does not matter: sphere then body still places the
            // sphere, disables its collider and makes it a child of the body.
            Pair(spheres[0], body);
            Assert.True(spheres[0].IsPlaced);
            Assert.False(spheres[0].GetComponent<BoxCollider>().enabled);
            Assert.Same(body.transform, spheres[0].transform.parent);
            // These are the remaining six spheres, and after the seventh the solver expects
            // planes.
            foreach (var sphere in spheres.GetRange(1, 6))
                Pair(body, sphere);
            Assert.Equal(ColorFlowerElementType.Plane, solver.ExpectedElementType);

            // The plane with order 2 is refused while the one with order 1 is still unplaced.
            Pair(body, planes[1]);
            Assert.False(planes[1].IsPlaced);
            foreach (var plane in planes)
                Pair(body, plane);
            // Placing all seven planes in order solves the puzzle, and OnSolved fires once.
            Assert.True(planes.TrueForAll(p => p.IsPlaced));
            Assert.Equal(1, solved);
        }

        [Fact]
        public void TopElementsMoveToTheirClickedSlotsAndSolve()
        {
            var flower = Inactive("ColorFlowerTop");
            var solver = flower.AddComponent<ColorFlowerTopSolver>();
            solver.OnSolved = new UnityEvent();
            int solved = 0;
            solver.OnSolved.AddListener(() => solved++);
            solver.Elements = new List<ColorFlowerTopElement>();
            var slots = new List<EventTrigger>();
            for (int i = 0; i < 2; i++)
            {
                var slot = new GameObject("Slot" + i, typeof(MeshRenderer), typeof(BoxCollider)).AddComponent<EventTrigger>();
                slot.transform.SetParent(flower.transform, false);
                slot.transform.localPosition = new Vector3(i, 2f, 0f);
                var petal = new GameObject("Petal" + i, typeof(BoxCollider)).AddComponent<ColorFlowerTopElement>();
                petal.PlacedMeshRenderer = slot.GetComponent<MeshRenderer>();
                petal.PlacedCollider = slot.GetComponent<BoxCollider>();
                // Each slot's renderer and collider start off, and choosing a petal turns on its
                // slot's collider.
                petal.PlacedMeshRenderer.enabled = petal.PlacedCollider.enabled = false;
                var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
                // Clicking a slot passes the slot's object to the solver's OnPlacedElementClick.
                entry.callback.AddPersistentListener(_ => solver.OnPlacedElementClick(slot.gameObject));
                slot.triggers.Add(entry);
                petal.transform.SetParent(flower.transform, false);
                petal.transform.localPosition = new Vector3(i, 0f, 0f);
                solver.Elements.Add(petal);
                slots.Add(slot);
            }
            flower.SetActive(true);
            Engine.Frame();
            var first = solver.Elements[0];
            var second = solver.Elements[1];

            // A slot clicked with no petal chosen has no effect. Choosing second and then
            // switching to first leaves only first's slot collider enabled.
            Click(slots[0]);
            Click(second);
            Click(first);
            Assert.False(second.PlacedCollider.enabled);
            Assert.True(first.PlacedCollider.enabled);
            Click(slots[0]);
            Engine.RunFor(0.5f);
            // Halfway through the move, the petal is at y 1, between its start at 0 and its slot
            // at 2.
            Assert.Equal(1f, first.transform.localPosition.y, 1);
            Engine.RunFor(0.6f);
            Assert.True(first.PlacedMeshRenderer.enabled);
            Assert.False(first.PlacedCollider.enabled);
            // Unity's overloaded == reports a destroyed object as null, so this checks that the
            // petal was destroyed after landing.
            Assert.True(first == null);

            Click(second);
            Click(slots[1]);
            Engine.RunFor(1.1f);
            // The second petal completes the set, and OnSolved has fired exactly once.
            Assert.True(solver.IsSolved);
            Assert.Equal(1, solved);
        }
    }
}
