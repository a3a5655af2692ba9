/*
 * Solves the current area's puzzle on demand. It records the last name ActiveObjectResolver
 * reported as Area. Solve then takes the first AreaSolution with that name and calls Interact on
 * each of its interactables in list order. An area with no entry makes Solve do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;

namespace Quadanor.Riddlord.Helpers
{
    public class PuzzleSolver : Singleton<PuzzleSolver>
    {
        public string Area;

        public List<AreaSolution> Solutions;

        private void Start()
        {
            Singleton<ActiveObjectResolver>.Instance.OnActiveObjectChanged.AddListener(OnActiveObjectChanged);
        }

        private void OnActiveObjectChanged(string area)
        {
            Area = area;
        }

        public void Solve()
        {
            var solution = Solutions.FirstOrDefault(x => x.AreaName == Area);

            if (solution != null)
            {
                foreach (var interactable in solution.Interactables)
                {
                    interactable.Interact();
                }
            }
        }

        [System.Serializable] public class AreaSolution
        {
            public string AreaName;
            public List<Interactable> Interactables;
        }
    }
}
