using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	/// <summary>
	/// A set of conditions that must all hold for its reaction collection to run.
	/// </summary>
	public class ConditionCollection : ScriptableObject
	{
		public string description;
		public Condition[] requiredConditions = new Condition[0];
		public ReactionCollection reactionCollection;
	}
}
