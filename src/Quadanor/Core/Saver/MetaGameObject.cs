/*
 * Captures a GameObject's activeSelf flag, world position and rotation, and local scale. Apply
 * sets the active state first, then restores the transform values.
 */
using UnityEngine;

namespace Quadanor.Core.Saver
{
	public class MetaGameObject : MetaBase
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public Vector3 Scale;

		public MetaGameObject(GameObject gameObject)
		{
			isOn = gameObject.activeSelf;
			Transform tr = gameObject.GetComponent<Transform>();
			Position = tr.position;
			Rotation = tr.rotation;
			Scale = tr.localScale;
		}
		public void Apply(GameObject gameObject)
		{
			gameObject.SetActive(isOn);
			Transform tr = gameObject.GetComponent<Transform>();
			tr.position = Position;
			tr.rotation = Rotation;
			tr.localScale = Scale;
		}
	}
}
