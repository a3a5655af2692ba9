/*
 * Records which reaction the player triggered on which Interactable, identified by scene name,
 * object name and condition-collection index. MetaPlayerReact wraps the array so that JsonUtility,
 * which needs an object at the top level, can save the whole stack. MetaReact.Apply finds the
 * matching Interactable and replays that reaction as a coroutine.
 */
using Quadanor.Core.ConditionReaction;
using System;

namespace Quadanor.Core.Saver
{
	public class MetaPlayerReact
	{
		public MetaReact[] PlayerReactions;
		public MetaPlayerReact(MetaReact[] playerReactions)
		{
			PlayerReactions = playerReactions;
		}
		public void Apply(ref MetaReact[] playerReactions)
		{
			playerReactions = PlayerReactions;
		}
	}
	[Serializable]
	public class MetaReact
	{
		public string Scene;
		public string NameGO;
		/// <summary>
		/// Index into the Interactable's conditionCollections, or -1 for its default reaction
		/// collection.
		/// </summary>
		public int NumConditions;
		public MetaReact(Interactable interactable, int numConditions)
		{
			Scene = interactable.gameObject.scene.name;
			NameGO = interactable.gameObject.name;
			NumConditions = numConditions;
		}
		public System.Collections.IEnumerator Apply(Interactable[] interactables)
		{
			for (int i = 0; i < interactables.Length; i++)
			{
				// Destroyed entries compare equal to null and are skipped.
				if (interactables[i] == null)
					continue;
				if (interactables[i].name == NameGO)
				{
					if (interactables[i].gameObject.scene.name == Scene)
					{
						UnityEngine.Debug.Log(NameGO + ": (" + NumConditions + ")");
						if (NumConditions != -1)
						{
							// Waits for the reaction to finish, then stops at the first object
							// whose name and scene both match.
							yield return Singleton<CoroutineHandler>.Instance.StartCoroutine(interactables[i].conditionCollections[NumConditions].reactionCollection.React(0));
						}
						else
						{
							yield return Singleton<CoroutineHandler>.Instance.StartCoroutine(interactables[i].defaultReactionCollection.React(0f));
						}

						yield break;
					}
				}
			}
			// Reached only when no Interactable matched both name and scene.
			UnityEngine.Debug.LogError("MetaReact: DontFind - Name:" + NameGO + " Scene:" + Scene + " Component Interactable");
		}

	}
}
