/*
 * Entry point in the scene for saving and loading; it forwards calls to the PlayerReactStack
 * singleton and to the GameBot on the same object. isLoading lets other code ask whether a replay
 * is running. OnDestroy clears the shared stack and drops the interactable-list singleton, so the
 * next scene starts empty.
 */
using UnityEngine;

namespace Quadanor.Core.Saver
{
	public class Saver : MonoBehaviour
    {
		public GameBot gameBot;
		public static bool isLoading
		{
			get
			{
				bool result = false;
				// Searches the scene on every call; with no GameBot the answer is false.
				GameBot gameBot = FindObjectOfType<GameBot>();
				if (gameBot != null)
				{
					result = gameBot.isLoad;
				}
				return result;
			}
		}

		public void Start()
		{
			gameBot = GetComponent<GameBot>();
		}
		public void Save()
		{
			//Сохранить все Interractable на текущей сцене
			PlayerReactStack.GetInstance().Save();
		}
		public void Load()
		{
			gameBot.LoadScene();
		}
		public static void Delete(string SceneName)
		{
			PlayerReactStack.GetInstance().Delete(SceneName);
		}
		public void LoadStep()
		{
			gameBot.LoadNext();
		}

		public static Saver GetInstance()
		{
			// Returns null when the scene has no Saver.
			return GameObject.FindObjectOfType<Saver>();
		}
		public static bool ifSaved(string SceneName)
		{
			return PlayerReactStack.GetInstance().ifSaved(SceneName);
		}
		private void OnDestroy()
		{
			PlayerReactStack.GetInstance().Clear();
			ProjectInteractableListCreator.GetInstance().DeleteObject();
		}
		void Update()
		{
			if(Input.GetKeyUp(KeyCode.F2))
			{ 
			}
		}
	}
}
