using Quadanor.Core.Saver;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	/// <summary>
	/// Runs the first condition collection whose required conditions all hold, else the default reactions, and
	/// records the choice in PlayerReactStack so a save can replay it.
	/// </summary>
	public class Interactable : MonoBehaviour
	{
		public ConditionCollection[] conditionCollections = new ConditionCollection[0];
		public ReactionCollection defaultReactionCollection;

		public void Interact()
		{
			for (int i = 0; i < conditionCollections.Length; i++)
			{
				if (AllHold(conditionCollections[i].requiredConditions))
				{
					conditionCollections[i].reactionCollection.React();
					PlayerReactStack.GetInstance().Push(new MetaReact(this, i));
					return;
				}
			}

			if (defaultReactionCollection)
			{
				defaultReactionCollection.React();
				PlayerReactStack.GetInstance().Push(new MetaReact(this, -1));
			}
		}

		private static bool AllHold(Condition[] requiredConditions)
		{
			for (int i = 0; i < requiredConditions.Length; i++)
			{
				if (!AllConditions.CheckCondition(requiredConditions[i]))
					return false;
			}
			return true;
		}
	}
}
