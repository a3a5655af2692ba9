/*
 * Invokes every listener on a UnityEvent when the delayed reaction fires, and logs a message
 * instead when the event is null.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Core.ConditionReaction
{
	public class EventReaction : DelayedReaction
	{
		public UnityEvent eventToTrigger;

		protected override void ImmediateReaction()
		{
			if (this.eventToTrigger != null)
			{
				this.eventToTrigger.Invoke();
			}
			else
			{
				Debug.Log("No events");
			}
		}
	}
}
