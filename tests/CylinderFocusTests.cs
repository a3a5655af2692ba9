using System.Collections.Generic;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Helpers;
using Quadanor.Riddlord.Interactions;
using Quadanor.Riddlord.Inventory;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class CylinderFocusTests : EngineTest
    {
        static void DragUp(GameObject detail, float degrees)
        {
            ExecuteEvents.Execute(detail, new PointerEventData(null), ExecuteEvents.beginDragHandler);
            for (int i = 0; i < 10; i++)
            {
                Engine.Frame();
                ExecuteEvents.Execute(detail, new PointerEventData(null) { delta = new Vector2(0f, degrees / 10f / Time.deltaTime / 30f) }, ExecuteEvents.dragHandler);
            }
            ExecuteEvents.Execute(detail, new PointerEventData(null), ExecuteEvents.endDragHandler);
        }

        [Fact]
        public void DraggingDetailsInLineSolvesAndAlignsThem()
        {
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
                var part = new GameObject("Detail" + i);
                part.transform.SetParent(container, false);
                part.transform.localEulerAngles = new Vector3(270f, 0f, 0f);
                part.AddComponent<CylinderFocusDetail>().RotationSpeed = 30f;
                solver.Details[i] = part.transform;
            }
            solver.DetailsMaterial = new Material((Shader)null);
            solver.DetailsMaterial.SetFloat("_DissolveAmount", 1f);
            var body = new GameObject("Body", typeof(MeshRenderer), typeof(CylinderFocusResetMaterial));
            body.transform.SetParent(item.transform, false);
            body.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            body.GetComponent<MeshRenderer>().sharedMaterial.SetFloat("_DissolveAmount", 1f);
            solver.OnSolved = new UnityEngine.Events.UnityEvent();
            int solved = 0;
            solver.OnSolved.AddListener(() => solved++);
            item.SetActive(true);
            Engine.Frame();
            Assert.Equal(0f, solver.DetailsMaterial.GetFloat("_DissolveAmount"));
            Assert.Equal(0f, body.GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_DissolveAmount"));
            item.transform.localScale = Vector3.one * 2f;

            float[] start = { solver.Details[1].localEulerAngles.y, solver.Details[2].localEulerAngles.y };
            System.Console.WriteLine(start[0] + " " + start[1]);
            DragUp(solver.Details[1].gameObject, Mathf.DeltaAngle(start[0], 0f));
            System.Console.WriteLine(solver.Details[1].localEulerAngles);
            DragUp(solver.Details[2].gameObject, Mathf.DeltaAngle(start[1], 0f) + 20f);
            Assert.Equal(0, solved);
            DragUp(solver.Details[2].gameObject, -10f);
            Assert.Equal(1, solved);

            Engine.RunFor(1.1f);
            Assert.Equal(Vector3.one, item.transform.localScale);
            foreach (var detail in solver.Details)
                Assert.True(detail.localRotation == solver.Details[0].localRotation);
            DragUp(solver.Details[1].gameObject, 90f);
            Assert.True(solver.Details[1].localRotation == solver.Details[0].localRotation);
        }

        static CylinderFocusStageTwoSolver StageTwo(out GameObject[,] cells)
        {
            var item = Inactive("Cylinder");
            item.AddComponent<PreviewItemController>();
            var solver = item.AddComponent<CylinderFocusStageTwoSolver>();
            solver.RotationPoint = new GameObject("Pivot").transform;
            solver.RotationPoint.SetParent(item.transform, false);
            solver.Arrows = new GameObject("Arrows");
            solver.DefaultParents = new List<Transform>();
            solver.Triangles = new List<Transform>();
            solver.Row1 = new List<Transform>(); solver.Row2 = new List<Transform>(); solver.Row3 = new List<Transform>();
            var rows = new[] { solver.Row1, solver.Row2, solver.Row3 };
            float[] angles = { 180f, 60f, -60f };
            cells = new GameObject[3, 4];
            for (int c = 0; c < 4; c++)
            {
                var triangle = new GameObject(c == 3 ? "c4_triangle" : $"c{c + 1}_triangle_{c + 1}").transform;
                triangle.SetParent(item.transform, false);
                triangle.localEulerAngles = new Vector3(-90f, 0f, 0f);
                solver.Triangles.Add(triangle);
                for (int r = 0; r < 3; r++)
                {
                    var cell = cells[r, c] = new GameObject($"c{c + 1}_p{r + 1}", typeof(CylinderFocusStageTwoDetail));
                    cell.transform.SetParent(item.transform, false);
                    cell.transform.localPosition = new Vector3(0f, c, 0f);
                    cell.transform.localEulerAngles = new Vector3(-90f, 0f, angles[r]);
                    rows[r].Add(cell.transform);
                }
            }
            solver.OnSolved = new UnityEngine.Events.UnityEvent();
            item.SetActive(true);
            Engine.Frame();
            return solver;
        }

        static void Drag(CylinderFocusStageTwoSolver solver, GameObject cell, params Vector2[] deltas)
        {
            ExecuteEvents.Execute(cell, new PointerEventData(null), ExecuteEvents.beginDragHandler);
            foreach (var delta in deltas)
                ExecuteEvents.Execute(cell, new PointerEventData(null) { delta = delta }, ExecuteEvents.dragHandler);
            Assert.True(Engine.RunUntil(() => !solver.IsInTransition));
        }

        [Fact]
        public void RowFlipsAndColumnTurnsSolveWhenPiecesReturn()
        {
            var solver = StageTwo(out var cells);
            int blocked = 0, solved = 0;
            solver.BlockInputReaction = new UnityEngine.Events.UnityEvent();
            solver.BlockInputReaction.AddListener(() => blocked++);
            solver.OnSolved.AddListener(() => solved++);
            var piece = cells[1, 0].GetComponent<CylinderFocusStageTwoDetail>();

            Drag(solver, cells[1, 0], new Vector2(3f, 0f));
            Assert.Equal(0, blocked);
            Drag(solver, cells[1, 0], new Vector2(3f, 0f), new Vector2(3f, 1f));
            Assert.Equal(3, solver.GetColumn(piece));
            Assert.Equal(0, solver.GetColumn(cells[1, 3].GetComponent<CylinderFocusStageTwoDetail>()));
            Assert.Equal(cells[0, 3].transform.localPosition, cells[0, 3].transform.localPosition);
            foreach (int row in new[] { 2, 0, 1 })
            {
                Drag(solver, cells[1, 0], new Vector2(1f, 6f));
                Assert.Equal(row, solver.GetRow(piece));
                Assert.False(solver.IsSolved);
            }
            Drag(solver, cells[1, 0], new Vector2(-6f, 0f));
            Assert.Equal(0, solver.GetColumn(piece));
            Assert.True(solver.IsSolved);
            Assert.Equal(1, solved);
            Assert.Equal(6, blocked);
        }

        [Fact]
        public void RandomizeScramblesAndDebugSolveSnapsPieces()
        {
            var solver = StageTwo(out var cells);
            new GameObject("CoroutineHandler", typeof(CoroutineHandler));
            Random.InitState(3);
            solver.Randomize();
            Engine.Frame();
            Assert.Equal(0.5f, solver.RotationSpeed);
            Assert.True(Engine.RunUntil(() => solver.RotationSpeed == 1f));
            int moved = 0;
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 4; c++)
                    if (solver.GetRow(cells[r, c].GetComponent<CylinderFocusStageTwoDetail>()) != r) moved++;
            Assert.True(moved > 0);
            System.Console.WriteLine(string.Join(" ", solver.Triangles.ConvertAll(t => t.localEulerAngles.ToString())));

            var resolver = new GameObject("Resolver", typeof(ActiveObjectResolver)).GetComponent<ActiveObjectResolver>();
            var debug = new GameObject("Debug", typeof(PuzzleSolver)).GetComponent<PuzzleSolver>();
            var button = new GameObject("SolveCylinder", typeof(Interactable), typeof(ReactionCollection));
            var reaction = ScriptableObject.CreateInstance<EventReaction>();
            reaction.eventToTrigger = new UnityEngine.Events.UnityEvent();
            reaction.eventToTrigger.AddPersistentListener(solver.PuzzleSolver);
            button.GetComponent<ReactionCollection>().reactions = new Reaction[] { reaction };
            button.GetComponent<Interactable>().defaultReactionCollection = button.GetComponent<ReactionCollection>();
            debug.Solutions = new List<PuzzleSolver.AreaSolution> { new PuzzleSolver.AreaSolution { AreaName = "Cylinder", Interactables = new List<Interactable> { button.GetComponent<Interactable>() } } };
            Engine.Frame();
            resolver.OnActiveObjectChanged.Invoke("Cylinder");
            debug.Solve();
            Engine.Frame();
            Assert.True(solver.IsSolved);
        }
    }
}
