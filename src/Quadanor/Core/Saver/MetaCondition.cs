/*
 * JSON snapshot of a Condition's description, satisfied flag and hash; [Serializable] lets
 * JsonUtility write it as an element of MetaAllConditions' array.
 */
using Quadanor.Core.ConditionReaction;
using System;
namespace Quadanor.Core.Saver
{
	[Serializable]
	public class MetaCondition
	{
		public string Description;
		public bool Satisfied;
		public int Hash;

		public MetaCondition(Condition Condition)
		{
			Description = Condition.description;
			Satisfied = Condition.satisfied;
			Hash = Condition.hash;
		}
		public void Apply(Condition Condition)
		{
			Condition.description = Description;
			Condition.satisfied = Satisfied;
			Condition.hash = Hash;
		}
	}
}
