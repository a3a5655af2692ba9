/*
 * Keeps the Interactable's own conditionCollections array, not a copy, and Apply assigns that same
 * array back.
 */
using Quadanor.Core.ConditionReaction;
namespace Quadanor.Core.Saver
{
	public class MetaInteractable
	{
		public ConditionCollection[] ConditionCollection;
		public MetaInteractable(Interactable interactable)
		{
			ConditionCollection = interactable.conditionCollections;
		}
		public void Apply(Interactable interactable)
		{
			interactable.conditionCollections = ConditionCollection;
		}
	}
}
