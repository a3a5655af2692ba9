/*
 * Snapshot of every Condition in an AllConditions asset, written as JSON by ComponentSaver. Apply
 * matches stored entries to live conditions by hash, so their order does not matter. A live
 * condition with no stored match keeps its value, and a hash shared by several conditions updates
 * them all.
 */
using Quadanor.Core.ConditionReaction;
namespace Quadanor.Core.Saver
{
	public class MetaAllConditions
	{
		public MetaCondition[] MetaConditions;

		public MetaAllConditions(AllConditions allConditions)
		{
			MetaConditions = new MetaCondition[allConditions.conditions.Length];
			for (int i = 0; i < allConditions.conditions.Length; i++)
			{
				MetaConditions[i] = new MetaCondition(allConditions.conditions[i]);
			}

		}
		public void Apply(AllConditions allConditions)
		{
			for (int i = 0; i < MetaConditions.Length; i++)
			{
				for (int k = 0; k < allConditions.conditions.Length; k++)
				{
					if (MetaConditions[i].Hash == allConditions.conditions[k].hash)
					{
						MetaConditions[i].Apply(allConditions.conditions[k]);
					}
				}
			}
		}
	}
}
