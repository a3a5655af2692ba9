/*
 * Covers two stages of a cylinder puzzle held in a preview item. In the first, three details are
 * turned by vertical drags until they line up, after which the item's scale resets and every
 * detail takes the first one's rotation. In the second, a piece in a 3 by 4 grid is moved between
 * columns and rows by drags, and the puzzle solves when the piece is back at its start. Randomize
 * scrambles the grid, and a PuzzleSolver entry for the active area can also solve it through an
 * EventReaction.
 */
using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Helpers;
using Quadanor.Riddlord.Interactions;
using Quadanor.Riddlord.Inventory;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class CylinderFocusTests : EngineTest
    {
        static void DragUp(GameObject detail, float degrees)
        {
            var data = new PointerEventData(null);
            ExecuteEvents.Execute(detail, data, ExecuteEvents.beginDragHandler);
            for (int i = 0; i < 10; i++)
            {
                Engine.Frame();
                // The delta is divided by deltaTime and by 30, matching the RotationSpeed of 30
                // given to each detail, so that ten frames together aim at the requested degrees.
                data.delta = new Vector2(0f, degrees / 10f / Time.deltaTime / 30f);
                ExecuteEvents.Execute(detail, data, ExecuteEvents.dragHandler);
            }
            ExecuteEvents.Execute(detail, data, ExecuteEvents.endDragHandler);
        }

        [Fact]
        public void DraggingDetailsInLineSolvesAndAlignsThem()
        {
            // A fixed seed makes any Random use during setup repeat from run to run.
            Random.InitState(7);
            var item = Inactive("Cylinder");
            item.AddComponent<PreviewItemController>();
            var solver = item.AddComponent<CylinderFocusSolver>();
            var container = new GameObject("Container").transform;
            container.SetParent(item.transform, false);
            container.localEulerAngles = new Vector3(0f, 0f, 270f);
            solver.Details = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                var part = solver.Details[i] = new GameObject("Detail" + i, typeof(CylinderFocusDetail)).transform;
                part.SetParent(container, false);
                part.localEulerAngles = new Vector3(270f, 0f, 0f);
                part.GetComponent<CylinderFocusDetail>().RotationSpeed = 30f;
            }
            solver.DetailsMaterial = new Material((Shader)null);
            var body = new GameObject("Body", typeof(MeshRenderer), typeof(CylinderFocusResetMaterial)).GetComponent<MeshRenderer>();
            body.sharedMaterial = new Material((Shader)null);
            body.sharedMaterial.SetFloat("_DissolveAmount", 1f);
            item.SetActive(true);
            Engine.Frame();
            // The body's dissolve amount, set to 1, reads 0 after the first frame.
            Assert.Equal(0f, body.sharedMaterial.GetFloat("_DissolveAmount"));
            // The scale is set to 2 so the test can see it return to 1 after the solve.
            item.transform.localScale = Vector3.one * 2f;

            // Details 1 and 2 are aimed at a y angle of 0. Detail 2 first goes 20 degrees past it,
            // which does not solve, and then comes 10 degrees back, which does.
            DragUp(solver.Details[1].gameObject, Mathf.DeltaAngle(solver.Details[1].localEulerAngles.y, 0f));
            DragUp(solver.Details[2].gameObject, Mathf.DeltaAngle(solver.Details[2].localEulerAngles.y, 0f) + 20f);
            Assert.False(solver.IsSolved);
            DragUp(solver.Details[2].gameObject, -10f);
            Assert.True(solver.IsSolved);

            Engine.RunFor(1.1f);
            Assert.Equal(Vector3.one, item.transform.localScale);
            foreach (var detail in solver.Details)
                Assert.True(detail.localRotation == solver.Details[0].localRotation);
        }

        static CylinderFocusStageTwoSolver StageTwo(out CylinderFocusStageTwoDetail[,] cells)
        {
            var item = Inactive("Cylinder");
            item.AddComponent<PreviewItemController>();
            var solver = item.AddComponent<CylinderFocusStageTwoSolver>();
            solver.RotationPoint = new GameObject("Pivot").transform;
            solver.RotationPoint.SetParent(item.transform, false);
            solver.Arrows = new GameObject("Arrows");
            solver.DefaultParents = new List<Transform>();
            solver.Triangles = new List<Transform>();
            // The row lists are given to the solver and also kept in an array, so the loop can add
            // each cell by its row index.
            var rows = new[] { solver.Row1 = new List<Transform>(), solver.Row2 = new List<Transform>(), solver.Row3 = new List<Transform>() };
            // Rows 1 to 3 are rotated about z by 180, 60 and -60 degrees.
            float[] angles = { 180f, 60f, -60f };
            cells = new CylinderFocusStageTwoDetail[3, 4];
            for (int c = 0; c < 4; c++)
            {
                // The triangles are named c1_triangle_1 through c3_triangle_3, then c4_triangle.
                var triangle = new GameObject(c == 3 ? "c4_triangle" : $"c{c + 1}_triangle_{c + 1}").transform;
                triangle.SetParent(item.transform, false);
                triangle.localEulerAngles = new Vector3(-90f, 0f, 0f);
                solver.Triangles.Add(triangle);
                for (int r = 0; r < 3; r++)
                {
                    var cell = cells[r, c] = new GameObject($"c{c + 1}_p{r + 1}").AddComponent<CylinderFocusStageTwoDetail>();
                    cell.transform.SetParent(item.transform, false);
                    // Columns are spaced along y at -1.5, -0.5, 0.5 and 1.5 for c from 0 to 3.
                    cell.transform.localPosition = new Vector3(0f, c - 1.5f, 0f);
                    cell.transform.localEulerAngles = new Vector3(-90f, 0f, angles[r]);
                    rows[r].Add(cell.transform);
                }
            }
            solver.OnSolved = new UnityEvent();
            item.SetActive(true);
            Engine.Frame();
            return solver;
        }

        static void Drag(CylinderFocusStageTwoSolver solver, Component cell, params Vector2[] deltas)
        {
            ExecuteEvents.Execute(cell.gameObject, new PointerEventData(null), ExecuteEvents.beginDragHandler);
            foreach (var delta in deltas)
                ExecuteEvents.Execute(cell.gameObject, new PointerEventData(null) { delta = delta }, ExecuteEvents.dragHandler);
            // The helper waits until the solver leaves its transition and fails the test if it
            // does not.
            Assert.True(Engine.RunUntil(() => !solver.IsInTransition));
        }

        [Fact]
        public void RowFlipsAndColumnTurnsSolveWhenPiecesReturn()
        {
            var solver = StageTwo(out var cells);
            int solved = 0;
            solver.OnSolved.AddListener(() => solved++);
            var piece = cells[1, 0];
            int sounds = 0;
            (piece.PlayRotationSound = new UnityEvent()).AddListener(() => sounds++);

            // A drag with one horizontal delta leaves the piece in column 0. A drag with two
            // deltas moves it to column 3, plays the rotation sound once and puts it at y 1.5,
            // which is column 3's height.
            Drag(solver, piece, new Vector2(3f, 0f));
            Assert.Equal(0, solver.GetColumn(piece));
            Drag(solver, piece, new Vector2(3f, 0f), new Vector2(3f, 1f));
            Assert.Equal(3, solver.GetColumn(piece));
            Assert.Equal(1, sounds);
            Assert.Equal(1.5f, piece.transform.localPosition.y, 3);
            foreach (int row in new[] { 2, 0, 1 })
            {
                // Each mostly vertical drag moves the piece to the next row in the order 2, 0, 1,
                // ending back at row 1 while its column is still wrong.
                Drag(solver, piece, new Vector2(1f, 6f));
                Assert.Equal(row, solver.GetRow(piece));
                Assert.False(solver.IsSolved);
            }
            // A leftward drag returns the piece to column 0, which puts it back at its start and
            // solves the puzzle once.
            Drag(solver, piece, new Vector2(-6f, 0f));
            Assert.Equal(0, solver.GetColumn(piece));
            Assert.True(solver.IsSolved);
            Assert.Equal(1, solved);
        }

        [Fact]
        public void RandomizeScramblesAndDebugSolveSnapsPieces()
        {
            var solver = StageTwo(out _);
            new GameObject("CoroutineHandler", typeof(CoroutineHandler));
            Random.InitState(3);
            solver.Randomize();
            // Scrambling is over once RotationSpeed reads 1, and at least one triangle is then
            // turned away from y 0.
            Assert.True(Engine.RunUntil(() => solver.RotationSpeed == 1f));
            Assert.Contains(solver.Triangles, t => t.localEulerAngles.y != 0f);
            Assert.False(solver.IsSolved);

            var resolver = new GameObject("Resolver").AddComponent<ActiveObjectResolver>();
            var debug = new GameObject("Debug").AddComponent<PuzzleSolver>();
            var button = new GameObject("SolveCylinder", typeof(ReactionCollection)).AddComponent<Interactable>();
            var reaction = ScriptableObject.CreateInstance<EventReaction>();
            reaction.eventToTrigger = new UnityEvent();
            // The solver's PuzzleSolver method is the reaction's persistent listener, so running
            // the button's reactions calls it.
            reaction.eventToTrigger.AddPersistentListener(solver.PuzzleSolver);
            button.defaultReactionCollection = button.GetComponent<ReactionCollection>();
            button.defaultReactionCollection.reactions = new Reaction[] { reaction };
            // The area name matches the one the resolver is given below, which is how Solve
            // reaches this button.
            debug.Solutions = new List<PuzzleSolver.AreaSolution> { new() { AreaName = "Cylinder", Interactables = new List<Interactable> { button } } };
            // One frame lets the new components start before the area change is raised.
            Engine.Frame();
            resolver.OnActiveObjectChanged.Invoke("Cylinder");
            debug.Solve();
            Engine.Frame();
            Assert.True(solver.IsSolved);
        }
    }
}
