/*
 * Saves and restores selected parts of a GameObject or ScriptableObject as JSON files through
 * MetaSerializer, under a folder the caller gives. For a GameObject, only the Transform (with the
 * active flag) and BoxCollider components are handled. Each is turned into a Meta snapshot and
 * written under a fixed component name. For a ScriptableObject, only AllConditions is handled.
 * Load reads the same names back and applies them to the live components, so Save and Load must be
 * given the same path.
 */
using Quadanor.Core.ConditionReaction;
using UnityEngine;
namespace Quadanor.Core.Saver
{
	public static class ComponentSaver
	{
		public static void Save(string Path, GameObject GO)
		{
			//Получить все сохраняемые объекты
			Component[] allComponent= GO.GetComponents<Component>();
			string path = Path;

			for (int i = 0; i < allComponent.Length; i++)
			{
				// The Transform stands for the whole object: MetaGameObject records activeSelf
				// along with position, rotation and scale.
				if(allComponent[i] is Transform)
				{
					Transform _comp = allComponent[i] as Transform;
					MetaGameObject MetaTransform = new MetaGameObject(_comp.gameObject);

					MetaSerializer.SerializeToJson(MetaTransform, path, "GameObject");
					continue;
				}
				else
				if (allComponent[i] is BoxCollider)
				{
					// Every BoxCollider on the object writes the same BoxCollider.json, so with
					// several colliders only the last one written remains.
					BoxCollider _comp = allComponent[i] as BoxCollider;
					MetaBoxCollider _MetaBoxCollider = new MetaBoxCollider(_comp);

					MetaSerializer.SerializeToJson(_MetaBoxCollider, path, "BoxCollider");
					continue;
				}
			}
		}

		public static void Load(string Path, GameObject GO)
		{
			//Получить все YСохраняемые объекты
			Component[] allComponent = GO.GetComponents<Component>();
			string path = Path;
			for (int i = 0; i < allComponent.Length; i++)
			{
				if (allComponent[i] is Transform)
				{
					Transform _comp = allComponent[i] as Transform;
					MetaGameObject MetaTransform = (MetaGameObject)MetaSerializer.DeserializeFromJson<MetaGameObject>(path, "GameObject");
					MetaTransform.Apply(_comp.gameObject);
					continue;
				}
				else
				if (allComponent[i] is BoxCollider)
				{
					BoxCollider _comp = allComponent[i] as BoxCollider;
					MetaBoxCollider MetaBoxCollider = (MetaBoxCollider)MetaSerializer.DeserializeFromJson<MetaBoxCollider>(path, "BoxCollider");
					// When the collider file cannot be read, the live collider is destroyed; Unity
					// removes it at the end of the frame.
					if (MetaBoxCollider != null)
						MetaBoxCollider.Apply(_comp);
					else
						Object.Destroy(_comp);
					continue;
				}
			}
		}
		//Сохранить ScriptableObject
		public static void Save(string Path, ScriptableObject SO)
		{
			string path = Path;
			// Any ScriptableObject type other than AllConditions is ignored, both here and in
			// Load.
			if (SO is AllConditions)
			{
				AllConditions allCondition = (SO as AllConditions);
				MetaAllConditions MetaAllCondition = new MetaAllConditions(allCondition);
				MetaSerializer.SerializeToJson(MetaAllCondition, path, "AllConditions");
				return;
			}
		}
		public static void Load(string Path, ScriptableObject SO)
		{
			string path = Path;
			if (SO is AllConditions)
			{
				AllConditions allCondition = (SO as AllConditions);
				MetaAllConditions MetaAllCondition = (MetaAllConditions)MetaSerializer.DeserializeFromJson<MetaAllConditions>(path, "AllConditions");
				MetaAllCondition.Apply(allCondition);
				return;
			}
		}
	}
}
