using System.Collections;
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	/// <summary>
	/// A reaction that fires after its delay (scaled time), on a coroutine of the host it is given.
	/// </summary>
	public abstract class DelayedReaction : Reaction
	{
		public float delay;
		/// <summary>
		/// ReactionCollection hands CoroutineHandler.Instance as the host when set, so the wait outlives the collection.
		/// </summary>
		public bool UseCoroutineHandler;

		protected WaitForSeconds wait;

		public new void Init()
		{
			wait = new WaitForSeconds(delay);
			SpecificInit();
		}

		public new void React(MonoBehaviour monoBehaviour)
		{
			monoBehaviour.StartCoroutine(ReactCoroutine());
		}

		protected IEnumerator ReactCoroutine()
		{
			yield return wait;
			ImmediateReaction();
		}
	}
}
