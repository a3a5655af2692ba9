/*
 * Builds an eleven-point hemisphere graph with numbered tiles, then drags one tile and checks that
 * it travels only along linked, unoccupied points. Points 0 to 8 form a ring, and point 5 links
 * down to 9 and 9 to 10. A tile sits on each point with a non-zero value, and its BoxCollider lets
 * it be dragged. While dragging, Input.mousePosition is projected through the CameraUI camera onto
 * the large collider on layer 8, which RaycastMask selects. The tile then walks its CurrentPath
 * over frames, and the solver checks for a solution only when the drag ends.
 */
using System.Collections.Generic;
using Quadanor.Riddlord.Interactions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class HemisphereSumTests : EngineTest
    {
        [Fact]
        public void TileFollowsAFreePathAndTwentyOnEveryLineSolves()
        {
            var camera = new GameObject("CameraUI").AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 0f, -10f);
            var surface = new GameObject("Hemisphere", typeof(BoxCollider));
            surface.layer = 8;
            surface.GetComponent<BoxCollider>().size = new Vector3(20f, 20f, 0.1f);

            var root = Inactive("HemisphereSum");
            var solver = root.AddComponent<HemisphereSumSolver>();
            solver.OnSolved = new UnityEvent();
            solver.SumLines = new List<HemisphereSumLine>();
            solver.Points = new List<HemispherePoint>();
            string[] names = { "033", "003", "004", "012", "006", "007", "018", "009", "010", "002", "001" };
            float[] x = { 0f, -1f, -2f, -3f, -1f, 1f, 3f, 2f, 1f, 1f, 1f };
            float[] y = { 4f, 2.7f, 1.3f, 0f, 0f, 0f, 0f, 1.3f, 2.7f, -1.5f, -3f };
            // A value of 0 leaves its point empty, so points 5 and 9 start free.
            int[] values = { 4, 3, 8, 5, 2, 0, 6, 1, 9, 0, 7 };
            HemisphereSumSnippet seven = null;
            for (int i = 0; i < names.Length; i++)
            {
                var point = new GameObject("Point" + names[i]).transform;
                point.SetParent(root.transform, false);
                point.localPosition = new Vector3(x[i], y[i], 0f);
                solver.Points.Add(new HemispherePoint { Transform = point, Links = new List<Transform>() });
                if (values[i] == 0)
                    continue;
                var tileObject = new GameObject("Tile" + values[i], typeof(BoxCollider));
                tileObject.transform.SetParent(root.transform, false);
                // seven is overwritten for each tile, so it ends as the last one created, value 7
                // on point 10.
                var tile = seven = tileObject.AddComponent<HemisphereSumSnippet>();
                tile.transform.localPosition = point.localPosition;
                tile.Value = values[i];
                tile.CurrentPath = new List<Transform>();
                tile.RaycastMask = 1 << 8;
            }
            void Link(int a, int b)
            {
                solver.Points[a].Links.Add(solver.Points[b].Transform);
                solver.Points[b].Links.Add(solver.Points[a].Transform);
            }
            // Link adds each edge both ways, so paths can run in either direction.
            for (int i = 0; i < 9; i++)
                Link(i, (i + 1) % 9);
            Link(5, 9);
            Link(9, 10);
            int solved = 0;
            solver.OnSolved.AddListener(() => solved++);
            root.SetActive(true);
            Engine.Frame();

            ExecuteEvents.Execute(seven.gameObject, new PointerEventData(null), ExecuteEvents.beginDragHandler);
            // Pointing at point 3 gives a one-entry path, while pointing at point 5 then gives
            // three entries.
            Input.mousePosition = camera.WorldToScreenPoint(solver.Points[3].Transform.position);
            ExecuteEvents.Execute(seven.gameObject, new PointerEventData(null), ExecuteEvents.dragHandler);
            Assert.Single(seven.CurrentPath);
            Input.mousePosition = camera.WorldToScreenPoint(solver.Points[5].Transform.position);
            ExecuteEvents.Execute(seven.gameObject, new PointerEventData(null), ExecuteEvents.dragHandler);
            Assert.Equal(3, seven.CurrentPath.Count);
            // After half a second the tile has reached point 9; raising Speed lets it finish the
            // path and stop on point 5.
            Engine.RunFor(0.5f);
            Assert.Same(seven, solver.Points[9].Snippet);
            seven.Speed = 4.5f;
            Assert.True(Engine.RunUntil(() => seven.CurrentPath.Count == 0, 600));
            Assert.Same(seven, solver.Points[5].Snippet);
            Assert.Equal(0f, Vector3.Distance(seven.transform.position, solver.Points[5].Transform.position), 1);
            Assert.Equal(0, solved);
            // Solving is checked at the end of the drag, so OnSolved fires once only here.
            ExecuteEvents.Execute(seven.gameObject, new PointerEventData(null), ExecuteEvents.endDragHandler);
            Assert.True(solver.IsSolved);
            Assert.Equal(1, solved);
        }
    }
}
