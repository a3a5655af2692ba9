/*
 * Base for ScriptableObject assets whose subclasses define how Reset restores their state.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	public abstract class ResettableScriptableObject : ScriptableObject
	{
		public abstract void Reset();
	}
}
