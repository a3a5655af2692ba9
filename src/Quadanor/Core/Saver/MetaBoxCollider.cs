/*
 * Captures a BoxCollider's enabled flag, trigger flag, center and size, and Apply writes the same
 * four values back.
 */
using UnityEngine;

namespace Quadanor.Core.Saver
{
	public class MetaBoxCollider : MetaBase
	{
		public bool IsTrigger;
		public Vector3 Size;
		public Vector3 Center;

		public MetaBoxCollider(BoxCollider boxCollider)
		{
			isOn = boxCollider.enabled;
			IsTrigger = boxCollider.isTrigger;
			Center = boxCollider.center;
			Size = boxCollider.size;
		}
		public void Apply(BoxCollider component)
		{
			component.enabled = isOn;
			component.isTrigger = IsTrigger;
			component.center = Center;
			component.size = Size;
		}
	}
}
