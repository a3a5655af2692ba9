/*
 * Builds an apple with a 64x64 mask, an 8x8 brush and four drawing points at the corners of a
 * square in front of it, then sends drag events to it through an EventTrigger. Drags change
 * nothing until SetState(true) is called. After that, each drag turns mask pixels around the hit
 * point black and adds to a point's distance entry. OnComplete must fire exactly once, and only
 * after enough drags.
 */
using System.Collections.Generic;
using System.Linq;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class ApplePaintEraserTests : EngineTest
    {
        [Fact]
        public void DragsEraseTheMaskAndFillThePointsOnce()
        {
            new GameObject("CameraUI").AddComponent<Camera>();
            var apple = Inactive("Apple");
            apple.transform.position = new Vector3(0, 0, 5);
            apple.AddComponent<MeshCollider>();
            var material = new Material(Shader.Find("Apple"));
            material.SetTexture("_Mask", new Texture2D(64, 64));
            apple.AddComponent<MeshRenderer>().sharedMaterial = material;
            var eraser = apple.AddComponent<ApplePaintEraser>();
            eraser.BrushTexture = new Texture2D(8, 8);
            var corners = new[] { new Vector3(-0.25f, -0.25f, 4.5f), new Vector3(0.25f, -0.25f, 4.5f), new Vector3(-0.25f, 0.25f, 4.5f), new Vector3(0.25f, 0.25f, 4.5f) };
            eraser.DrawingPoints = corners.Select(p => { var t = Inactive("Point", apple.transform).transform; t.position = p; return t; }).ToList();
            // Every distance starts at zero, and one drag at corner 0 is expected to raise entry 0
            // to 0.4.
            eraser.DistancePerPoint = new List<float> { 0, 0, 0, 0 };
            eraser.OnComplete = new UnityEvent();
            int completed = 0;
            eraser.OnComplete.AddListener(() => completed++);
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.Drag };
            entry.callback.AddListener(eraser.OnDrag);
            apple.AddComponent<EventTrigger>().triggers.Add(entry);
            apple.SetActive(true);
            Engine.Frame();
            var mask = eraser.MaskTexture;
            // The mask starts white, and erased pixels turn black.
            Assert.Equal(Color.white, mask.GetPixel(16, 16));

            // Each drag has a horizontal delta of 2 and a raycast hit at the given world point,
            // and it is invoked directly on the apple's drag handler.
            void DragOver(Vector3 point) => ExecuteEvents.Execute(apple, new PointerEventData(null) { delta = new Vector2(2, 0), pointerCurrentRaycast = new RaycastResult { worldPosition = point } }, ExecuteEvents.dragHandler);
            DragOver(corners[0]);
            // Before SetState(true), a drag leaves the mask untouched.
            Assert.Equal(Color.white, mask.GetPixel(16, 16));

            eraser.SetState(true);
            DragOver(corners[0]);
            Assert.Equal(Color.black, mask.GetPixel(16, 16));
            // Pixels (16,16) and (18,13) fall inside the brush stamp for corner 0, while (21,16)
            // lies outside it.
            Assert.Equal(Color.black, mask.GetPixel(18, 13));
            Assert.Equal(Color.white, mask.GetPixel(21, 16));
            Assert.Equal(0.4f, eraser.DistancePerPoint[0], 4);

            // Repeated drags on corners 0 and 3 blacken the far corner of the mask at (48,48), but
            // they do not complete the eraser.
            foreach (int c in new[] { 0, 0, 3, 3, 3 })
                DragOver(corners[c]);
            Assert.Equal(Color.black, mask.GetPixel(48, 48));
            Assert.Equal(0, completed);
            for (int i = 0; i < 3; i++)
                DragOver(corners[1]);
            // Three more drags at corner 1 finish it, and the counter shows OnComplete fired only
            // once.
            Assert.True(eraser.IsComplete);
            Assert.Equal(1, completed);
        }
    }
}
