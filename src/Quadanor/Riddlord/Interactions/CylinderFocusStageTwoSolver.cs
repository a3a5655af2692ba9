/*
 * Runs the second stage of the cylinder puzzle on a grid of three rows by Row1.Count columns. A
 * column can be cycled one row up or down, and a row can be reversed end to end. Each move first
 * shifts m_grid to the new order, then parents the moving transforms to RotationPoint, spins that
 * pivot, restores their parents and compares each named piece and triangle with its stored
 * rotation. IsInTransition stays raised for the whole move, which blocks the drag handlers.
 * Randomize chains random moves with solving held off.
 */
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Data;
using Quadanor.Riddlord.Inventory;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
    public class CylinderFocusStageTwoSolver : Singleton<CylinderFocusStageTwoSolver>
    {
        public UnityEvent OnSolved;
        public UnityEvent BlockInputReaction;
        public UnityEvent UnblockInputReaction;

        public bool IsSolved;
        public GameObject Arrows;

        [SerializeField]
        private bool m_isInTransition;
        /// <summary>
        /// The events fire only when the value changes, so setting it true twice raises
        /// BlockInputReaction once. Each move sets it true at the start and false after its check.
        /// </summary>
        public bool IsInTransition
        {
            get => m_isInTransition;
            set
            {
                if (m_isInTransition != value)
                {
                    m_isInTransition = value;
                    if (value)
                    {
                        if (BlockInputReaction != null)
                        {
                            BlockInputReaction.Invoke();
                        }
                    }
                    else
                    {
                        if (UnblockInputReaction != null)
                        {
                            UnblockInputReaction.Invoke();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While this is true, Update counts m_arrowsTimer down and hides Arrows after ten seconds
        /// of frames. This class never shows them again.
        /// </summary>
        public bool ArrowsState = true;
        private float m_arrowsTimer = 10f;

        /// <summary>
        /// These hold the pieces of the current move and their original parents, index for index,
        /// so SetImmediatelyTargetRotationPoint can put them back if the move is cut short.
        /// </summary>
        public List<Transform> ActiveTransforms;
        public List<Transform> DefaultParents;
        public List<Transform> Triangles;

        public List<Transform> Row1;
        public List<Transform> Row2;
        public List<Transform> Row3;

        /// <summary>
        /// m_grid[row, column] holds the logical order of the pieces. It is updated before each
        /// animation, so it runs ahead of the visuals while a spin plays.
        /// </summary>
        private Transform[,] m_grid;

        public Transform RotationPoint;
        public float RotationDirection;

        public float RotationSpeed = 1f;
        public int RandomizationSteps = 10;


        public Quaternion TargetRotation;

        /// <summary>
        /// Keyed by transform name. Pieces and triangles whose names are not listed here are never
        /// checked and may sit at any angle.
        /// </summary>
        private Dictionary<string, Vector3> m_correctRotations;
        private bool m_isRandomizing;


        protected override void Awake()
        {
            // The grid width comes from Row1, so Row2 and Row3 need at least as many entries for
            // this copy to succeed.
            m_grid = new Transform[3, Row1.Count];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < Row1.Count; j++)
                {
                    switch (i)
                    {
                        case 0:
                            m_grid[i, j] = Row1[j];
                            break;
                        case 1:
                            m_grid[i, j] = Row2[j];
                            break;
                        case 2:
                            m_grid[i, j] = Row3[j];
                            break;
                    }
                }
            }

            // c_p_t
            m_correctRotations = new Dictionary<string, Vector3>
            {
                { "c1_p2", new(-90, 0, 60) },
                { "c1_p3", new(-90, 0, -60) },
                { "c1_triangle_1", new(-90, 0, 0) },

                { "c2_p2", new(-90, 0, 60) },
                { "c2_p3", new(-90, 0, -60) },
                { "c2_triangle_2", new(-90, 0, 0) },

                { "c3_p2", new(-90, 0, 60) },
                { "c3_p3", new(-90, 0, -60) },
                { "c3_triangle_3", new(-90, 0, 0) },

                { "c4_p2", new(-90, 0, 60) },
                { "c4_p3", new(-90, 0, -60) },
                { "c4_triangle", new(-90, 0, 0) },
            };
        }

        private void Update()
        {
            if (ArrowsState)
            {
                m_arrowsTimer -= Time.deltaTime;
                if (m_arrowsTimer <= 0)
                {
                    Arrows.SetActive(false);
                    ArrowsState = false;
                }
            }
        }

        public void Randomize()
        {
            // This runs on CoroutineHandler's instance rather than on this component, so
            // StopAllCoroutines here does not end the scramble loop. The moves it waits on do run
            // on this component.
            CoroutineHandler.Instance.StartCoroutine(RandomizationCoroutine(RandomizationSteps));
        }
        private IEnumerator RandomizationCoroutine(int steps)
        {
            // Half speed makes each scramble move take about one second instead of half a second.
            RotationSpeed = 0.5f;
            m_isRandomizing = true;
            for (int k = 0; k < steps; k++)
            {
                int rows = m_grid.GetLength(0);
                int columns = m_grid.GetLength(1);
                Transform detailTransform = m_grid[Random.Range(0, rows), Random.Range(0, columns)];
                CylinderFocusStageTwoDetail detail = detailTransform.GetComponent<CylinderFocusStageTwoDetail>();

                int plane = Random.Range(0, 2);
                switch (plane)
                {
                    case 0:
                        // Random.Range(-2, 2) returns -2, -1, 0 or 1. Mathf.Sign maps 0 and 1 to 1
                        // and the other two to -1, so both directions are equally likely.
                        yield return StartCoroutine(RotateVerticallyCoroutine(detail, Mathf.Sign(Random.Range(-2, 2))));
                        break;
                    case 1:
                        yield return StartCoroutine(RotateHorizontallyCoroutine(detail));
                        break;
                }
            }
            RotationSpeed = 1f;
            m_isRandomizing = false;
        }

        /// <summary>
        /// Linear search of the grid for the detail's transform; it returns -1 if the transform is
        /// not found. GetRow below does the same search but returns the row index.
        /// </summary>
        public int GetColumn(CylinderFocusStageTwoDetail detail)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < Row1.Count; j++)
                {
                    if (m_grid[i, j] == detail.Transform)
                    {
                        return j;
                    }
                }
            }
            return -1;
        }
        public int GetRow(CylinderFocusStageTwoDetail detail)
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < Row1.Count; j++)
                {
                    if (m_grid[i, j] == detail.Transform)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }




        public void RotateVertically(CylinderFocusStageTwoDetail detail, float direction)
        {
            StartCoroutine(RotateVerticallyCoroutine(detail, direction));
        }
        private IEnumerator RotateVerticallyCoroutine(CylinderFocusStageTwoDetail detail, float direction)
        {
            IsInTransition = true;

            int column = GetColumn(detail);

            List<Transform> toRotate = new List<Transform>();
            // Clone makes a shallow copy of the references, so only the target column is rewritten
            // and every other cell keeps its piece.
            Transform[,] shifted = (Transform[,])m_grid.Clone();
            // Flips the direction when RotationPoint faces backwards, so the grid shift matches
            // the visible spin; the pivot is zeroed first so the last move's turn does not count.
            RotationPoint.localRotation = Quaternion.Euler(Vector3.zero);
            direction = Mathf.Sign(direction * Vector3.Dot(RotationPoint.forward, Vector3.forward));
            int rows = m_grid.GetLength(0);
            // With three rows and a direction of -1, rows 0, 1 and 2 receive the pieces from rows
            // 1, 2 and 0. With +1 they receive the pieces from rows 2, 0 and 1.
            if (direction < 0)
            {
                for (int i = 0; i < rows - 1; i++)
                {
                    shifted[i, column] = m_grid[i + 1, column];
                }
                shifted[rows - 1, column] = m_grid[0, column];
            }
            else if (direction > 0)
            {
                for (int i = 1; i < rows; i++)
                {
                    shifted[i, column] = m_grid[i - 1, column];
                }
                shifted[0, column] = m_grid[rows - 1, column];
            }

            for (int i = 0; i < rows; i++)
            {
                toRotate.Add(m_grid[i, column]);
            }
            // The column's triangle turns with the column but is not in m_grid, so it is added
            // only to the spin list. Triangles needs one entry per column.
            toRotate.Add(Triangles[column]);

            // The shifted grid is committed before the spin, so a snap through
            // SetImmediatelyTargetRotationPoint still leaves the data and the visuals in step.
            m_grid = shifted;

            yield return StartCoroutine(PhysicalRotationVerticalCoroutine(toRotate, direction));

            // The check runs only after the spin, because it reads the pieces' final local angles.
            CheckPuzzle();

            IsInTransition = false;
        }

        private IEnumerator PhysicalRotationVerticalCoroutine(List<Transform> transforms, float direction)
        {
            float lerp = 0f;

            #region Set Transform Parents

            ActiveTransforms = new List<Transform>(transforms);
            DefaultParents.Clear();
            DefaultParents = transforms.Select(x => x.parent).ToList();


            // A third of a turn about the pivot's y axis, which matches the one-row shift of a
            // three-row column.
            TargetRotation = Quaternion.Euler(0, 120 * direction, 0);


            // The pivot is zeroed before the pieces are attached. Parenting keeps their world
            // pose, so the spin starts from where they are.
            RotationPoint.localRotation = Quaternion.Euler(Vector3.zero);
            foreach (Transform t in transforms)
            {
                t.SetParent(RotationPoint, true);
            }

            #endregion

            #region Rotation Animation

            while (lerp != 1f)
            {
                // t grows by twice deltaTime times RotationSpeed and clamps to exactly 1, so at
                // speed 1 the loop ends after about half a second. Slerping from the current
                // rotation each frame eases the motion.
                lerp = Mathf.Clamp(lerp + Time.deltaTime * RotationSpeed * 2, 0f, 1f);

                RotationPoint.localRotation = Quaternion.Slerp(RotationPoint.localRotation, TargetRotation, lerp);

                yield return null;
            }
            RotationPoint.localRotation = TargetRotation;
            yield return null;

            #endregion

            #region Reset Parents

            // Reparenting keeps the world pose, so the pieces keep their turned rotation. The
            // pivot stays at TargetRotation until the next move zeroes it.
            for (int i = 0; i < transforms.Count; i++)
            {
                transforms[i].SetParent(DefaultParents[i], true);
            }

            #endregion
        }


        public void RotateHorizontally(CylinderFocusStageTwoDetail detail)
        {
            StartCoroutine(RotateHorizontallyCoroutine(detail));
        }
        public IEnumerator RotateHorizontallyCoroutine(CylinderFocusStageTwoDetail detail)
        {
            IsInTransition = true;

            int row = GetRow(detail);

            List<Transform> toRotate = new List<Transform>();
            Transform[,] shifted = (Transform[,])m_grid.Clone();
            int columns = m_grid.GetLength(1);
            // Reverses the row. With four columns, positions 0, 1, 2 and 3 take the pieces from 3,
            // 2, 1 and 0.
            for (int i = 0; i < columns; i++)
            {
                shifted[row, i] = m_grid[row, columns - i - 1];
            }

            for (int i = 0; i < columns; i++)
            {
                toRotate.Add(m_grid[row, i]);
            }
            m_grid = shifted;

            yield return StartCoroutine(PhysicalRotationHorizontalCoroutine(toRotate, row));

            CheckPuzzle();

            IsInTransition = false;
        }

        private IEnumerator PhysicalRotationHorizontalCoroutine(List<Transform> transforms, int row)
        {
            float lerp = 0f;

            #region Set Transform Parents

            ActiveTransforms = new List<Transform>(transforms);

            RotationPoint.localRotation = Quaternion.Euler(Vector3.zero);
            DefaultParents.Clear();
            DefaultParents = (transforms.Select(x => x.parent)).ToList();
            foreach (Transform t in transforms)
            {
                t.SetParent(RotationPoint, true);
            }


            TargetRotation = Quaternion.identity;

            // Each target is a half-turn about an axis chosen per row, which reverses the pieces
            // along the row to match the reversed grid row. Any other row value keeps the
            // identity, so nothing turns.
            switch (row)
            {
                case 0:
                    TargetRotation = Quaternion.Euler(0, 0, 180);
                    break;
                case 1:
                    TargetRotation = Quaternion.Euler(180, 60, 0);
                    break;
                case 2:
                    TargetRotation = Quaternion.Euler(180, -60, 0);
                    break;
            }

            #endregion

            #region Rotation Animation

            while (lerp != 1f)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * RotationSpeed * 2, 0f, 1f);

                RotationPoint.localRotation = Quaternion.Slerp(RotationPoint.localRotation, TargetRotation, lerp);

                yield return null;
            }
            RotationPoint.localRotation = TargetRotation;
            yield return null;

            #endregion

            #region Reset Parents

            for (int i = 0; i < transforms.Count; i++)
            {
                transforms[i].SetParent(DefaultParents[i], true);
            }

            #endregion
        }

        private void CheckPuzzle()
        {
            // The scramble's moves never check, so it cannot solve the puzzle midway.
            if (m_isRandomizing)
            {
                return;
            }

            var builder = new StringBuilder();

            // Triangles are checked first, then every grid cell. The first mismatch returns
            // without solving.
            foreach (var triangle in Triangles)
            {
                if (m_correctRotations.ContainsKey(triangle.name) &&
                    !EulerAnglesApproximately(triangle.localEulerAngles, m_correctRotations[triangle.name]))
                {
                    return;
                }
            }

            for (int i = 0; i < m_grid.GetLength(0); i++)
            {
                for (int j = 0; j < m_grid.GetLength(1); j++)
                {
                    Transform detail = m_grid[i, j];
                    if (m_correctRotations.ContainsKey(detail.name))
                    {
                        if (!EulerAnglesApproximately(detail.localEulerAngles, m_correctRotations[detail.name]))
                        {
                            return;
                        }
                    }
                }
            }

            Debug.Log(builder.ToString());

            Solve();
        }

        /// <summary>
        /// This can also be called directly. It sets the flag and fires OnSolved without checking
        /// the grid or any move in progress.
        /// </summary>
        public void Solve()
        {
            IsSolved = true;

            PreviewItemController.Instance.ResetItemRotationAndScale();

            if (OnSolved != null)
            {
                OnSolved.Invoke();
            }
        }

        /// <summary>
        /// Snaps every listed piece and triangle to its target and rechecks.
        /// </summary>
        public void PuzzleSolver()
        {
            // The stored angles are written straight into localEulerAngles, so the CheckPuzzle at
            // the end passes unless a scramble is running.
            for (int i = 0; i < m_grid.GetLength(0); i++)
            {
                for (int j = 0; j < m_grid.GetLength(1); j++)
                {
                    string name = m_grid[i, j].name;

                    if (m_correctRotations.ContainsKey(name))
                    {
                        m_grid[i, j].localEulerAngles = m_correctRotations[name];
                    }
                }
            }
            foreach (var triangle in Triangles)
            {
                if (m_correctRotations.ContainsKey(triangle.name))
                {
                    triangle.localEulerAngles = m_correctRotations[triangle.name];
                }
            }
            CheckPuzzle();
        }

        private void LogGrid()
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < m_grid.GetLength(0); i++)
            {
                for (int j = 0; j < m_grid.GetLength(1); j++)
                {
                    builder.Append(m_grid[i, j] != null ? m_grid[i, j].name : "xx_xx");
                    builder.Append("\t");
                }
                builder.Append("\n");
            }
            Debug.Log(builder.ToString());
        }

        /// <summary>
        /// Compares each axis after folding it with ClampVector3. DeltaAngle also handles
        /// wraparound: 359 against 1 gives 2, which passes a delta of 5.
        /// </summary>
        public bool Equals(Vector3 angleA, Vector3 angleB, float delta)
        {
            angleA = ClampVector3(angleA);
            angleB = ClampVector3(angleB);

            return Mathf.Abs(Mathf.DeltaAngle(angleA.x, angleB.x)) < delta &&
                   Mathf.Abs(Mathf.DeltaAngle(angleA.y, angleB.y)) < delta &&
                   Mathf.Abs(Mathf.DeltaAngle(angleA.z, angleB.z)) < delta;
        }

        public Vector3 ClampVector3(Vector3 v)
        {
            v.x = ClampVectorComponent(v.x);
            v.y = ClampVectorComponent(v.y);
            v.z = ClampVectorComponent(v.z);
            return v;
        }

        /// <summary>
        /// Folds by one step only: -30 becomes 330 and 400 becomes 40, but -400 only reaches -40.
        /// </summary>
        public float ClampVectorComponent(float c)
        {
            if (c < 0)
                c += 360;
            else if (c >= 360)
                c -= 360;

            return c;
        }

        public bool EulerAnglesEqual(Vector3 e1, Vector3 e2)
        {
            return QuaternionsEqual(Quaternion.Euler(e1), Quaternion.Euler(e2));
        }

        public bool EulerAnglesApproximately(Vector3 e1, Vector3 e2)
        {
            return QuaternionApproximately(Quaternion.Euler(e1), Quaternion.Euler(e2));
        }

        /// <summary>
        /// Equals compares the four components exactly, while Unity's == operator accepts
        /// quaternions whose dot product is within a small tolerance of 1.
        /// </summary>
        public bool QuaternionsEqual(Quaternion q1, Quaternion q2)
        {
            return q1.Equals(q2) || q1 == q2;
        }

        /// <summary>
        /// The absolute value is taken because q and -q are the same rotation. With the default
        /// range, the dot must exceed 0.99, which allows roughly 16 degrees between the two
        /// rotations.
        /// </summary>
        public bool QuaternionApproximately(Quaternion q1, Quaternion q2, float range = 0.01f)
        {
            return Mathf.Abs(Quaternion.Dot(q1, q2)) > (1 - range);
        }

        /// <summary>
        /// Finishes a move in progress at once. The pivot snaps to the target, the flag drops and
        /// fires UnblockInputReaction, and the pieces return to their recorded parents. Then every
        /// coroutine on this component stops, so that move's CheckPuzzle never runs. Nothing
        /// happens when no move is in progress.
        /// </summary>
        public void SetImmediatelyTargetRotationPoint()
        {
            if (IsInTransition)
            {
                RotationPoint.localRotation = TargetRotation;
                IsInTransition = false;
                for (int i = 0; i < ActiveTransforms.Count; i++)
                {
                    ActiveTransforms[i].SetParent(DefaultParents[i], true);
                }
                StopAllCoroutines();
            }
        }
    }
}
