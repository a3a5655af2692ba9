using Quadanor.Riddlord.Data;
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    /// <summary>
    /// A socket for an eye ray. A click places the selected ray here and sends a ray already here back.
    /// </summary>
    public class EyeColorSocket : MonoBehaviour
    {
        public PuzzleColor Color;
        public EyeColorRay Ray;

        public void OnMouseDown()
        {
            var solver = EyeColorPuzzleSolver.Instance;
            if (solver.IsSolved || solver.IsRayInTransition) return;

            var selectedRay = solver.CurrentRay;

            if (Ray != null && Ray.CurrentSocket == this)
            {
                Ray.PlaceIntoDefault();
                Ray = null;
            }

            if (selectedRay != null)
            {
                selectedRay.PlaceIntoSocket(this);
            }
        }
    }
}
