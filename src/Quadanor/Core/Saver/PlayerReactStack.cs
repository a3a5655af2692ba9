/*
 * Keeps the ordered list of reactions the player has triggered, as a lazily created singleton.
 * Push records each MetaReact unless a load is running. By default it replaces earlier entries for
 * the same object, scene and condition index. Save and Load write or read the list as one
 * MetaPlayerReact JSON file per user and scene, and ApplyAllWhileLoading replays the entries in
 * order. StartLoad and EndLoad bracket that replay, and GameBot polls LoadInProgress to learn when
 * it has ended.
 */
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.User;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Quadanor.Core.Saver
{
	public class PlayerReactStack
	{
		List<MetaReact> ReactStack;
		/// <summary>
		/// True during a replay; it blocks Push and Save, so replayed reactions are neither
		/// recorded again nor saved.
		/// </summary>
		private bool dontPush;
		private bool replaceReact = true;
		public PlayerReactStack()
		{
			ReactStack = new List<MetaReact>();
		}

        public int Count
        {
            get
            {
                return ReactStack.Count;
            }
        }

        public bool CanReplaceReact
        {
            get
            {
                return replaceReact;
            }
            set
            {
                replaceReact = value;
            }
        }

        #region Singleton
        private static PlayerReactStack instance;
		public void StartLoad()
		{
			dontPush = true;
		}
		public void EndLoad()
		{
			dontPush = false;
		}
		public bool LoadInProgress { get { return dontPush; } }
        public void Push(MetaReact MetaReact)
        {
            if (!dontPush)
            {
                Debug.Log("ReactStack.Push: " + MetaReact.NameGO + " (" + MetaReact.NumConditions + "). Replace = " + replaceReact);
                if (replaceReact)
                {
                    // With replacement on, a repeated reaction moves to the end instead of being
                    // added as a duplicate.
                    ReplaceReact(MetaReact, true);
                }
                else
                {
                    ReactStack.Add(MetaReact);
                }
            }

        }

        public void ReplaceReact(MetaReact MetaReact, bool AddNew)
		{
			// An entry matches only when object name, condition index and scene all agree.
			var newlist = ReactStack.FindAll(x => x.NameGO == MetaReact.NameGO && x.NumConditions == MetaReact.NumConditions && x.Scene == MetaReact.Scene);
			Debug.Log("Replace"+ newlist.Count + "reacts!");
			if (newlist.Count>0)
			{
				// AddNew removes every match and appends the new entry: for [A0, B1, A0], pushing
				// A0 gives [B1, A0].
				if (AddNew)
				{
					for (int j = 0; j < newlist.Count; j++)
					{
						ReactStack.RemoveAt(ReactStack.IndexOf(newlist[j]));
					}
					ReactStack.Add(MetaReact);
				}
				else
				{
					//заменяет один элемент, если нашел более одного обнуляет их, и записывает на их место нашу запись
					for (int j = 0; j < newlist.Count; j++)
					{
						// Without AddNew, the last match is overwritten in place and earlier
						// matches are removed: [A0, B1, A0] becomes [B1, new A0].
						if (j == newlist.Count - 1)
						{
							ReactStack[ReactStack.IndexOf(newlist[j])] = MetaReact;
							break;
						}
						else
							ReactStack.RemoveAt(ReactStack.IndexOf(newlist[j]));
					}
				}
			}
			else
			{
				ReactStack.Add(MetaReact);
			}
		}
		public void Clear()
        {
            ReactStack.Clear();
        }
        public void ApplyReact(Interactable[] interactable,int index)
        {
            // index must be within the stack.
            ReactStack[index].Apply(interactable);
        }
        //Накатить все реакции
        public System.Collections.IEnumerator ApplyAllWhileLoading(Interactable[] interactables)
        {
            // Count is reread on each pass. The interactable list is rebuilt before every entry,
            // so objects whose parsers woke during earlier replays are found.
            for (int i = 0; i <ReactStack.Count ; i++)
            {
                Interactable[] interactable = ProjectInteractableListCreator.GetInstance().GetAllInteractable();
                if(ReactStack[i]!= null)
                {
                    // Each entry waits until its reaction coroutine finishes before the next one
                    // starts.
                    yield return Singleton<CoroutineHandler>.Instance.StartCoroutine(ReactStack[i].Apply(interactable));
                }
                else
                {
                    // A null entry still costs one frame.
                    yield return new WaitForEndOfFrame();
                }
            }
            // Lets Push and Save work again and tells GameBot that the replay is over.
            EndLoad();
        }
		//отлавливает случай если Singleton по какой либо причине был уничтожен.
		//бывает нужно, когда попадаем в EndGameScene и так далее.
		public static PlayerReactStack GetInstance()
		{
			if (instance == null)
			{
				Debug.LogError("Initialize Reactions Stack");
				// The instance is never reset in this class, so this creation and its log run only
				// on first use.
				instance = new PlayerReactStack();
			}
			return instance;
		}
		#endregion

		//сохранения загрузки
		public void Save()
		{
			if(!dontPush)
			{
				// The file path is UserID + "PlayerReact/" + scene name, and the file is
				// PlayerReactions.json; Load, Delete and ifSaved use the same path.
				object MetaPlayerReactions = new MetaPlayerReact(ReactStack.ToArray());
				MetaSerializer.SerializeToJson(MetaPlayerReactions, ProfilesManager.GetCurrentUser().UserID + "PlayerReact/" + SceneManager.GetActiveScene().name, "PlayerReactions");
				Debug.Log("SavePlayerReaction");
			}
		}
		public void Load()//Слой 1
		{
			//парсить файл 
			MetaPlayerReact MetaPlayerReactions = (MetaPlayerReact)MetaSerializer.DeserializeFromJson<MetaPlayerReact>(ProfilesManager.GetCurrentUser().UserID + "PlayerReact/" + SceneManager.GetActiveScene().name, "PlayerReactions");
			// Logs each loaded entry, then replaces the in-memory list with the file's contents.
			for (int i = 0; i < MetaPlayerReactions.PlayerReactions.Length; i++)
			{
				Debug.LogWarning(MetaPlayerReactions.PlayerReactions[i].NameGO + "/" + MetaPlayerReactions.PlayerReactions[i].NumConditions + "/" + MetaPlayerReactions.PlayerReactions[i].Scene);
			}
			//заполнить стек
			ReactStack = new List<MetaReact>(MetaPlayerReactions.PlayerReactions);

		}
		//При переходе на новую сцену удалять все PlayerReactions с предыдущей
		public void Delete(string SceneName)
		{
			// Removes only the file; the in-memory list is left unchanged.
			MetaSerializer.Delete(ProfilesManager.GetCurrentUser().UserID + "PlayerReact/" + SceneName, "PlayerReactions");
		}
		public bool ifSaved(string SceneName)
		{
			bool result = false;
			Profile profile = ProfilesManager.GetCurrentUser();
			// With no current user, or when the file cannot be read, the result stays false.
			if (profile != null)
			{
				MetaPlayerReact MetaPlayerReactions = (MetaPlayerReact)MetaSerializer.DeserializeFromJson<MetaPlayerReact>(profile.UserID + "PlayerReact/" + SceneName, "PlayerReactions");
				if (MetaPlayerReactions!=null)
				{
					result = true;
				}
			}
			return result;
		}
		public string GetSaveString(string SceneName)
		{
			Profile profile = ProfilesManager.GetCurrentUser();
			if (profile != null)
			{
				// Returns the raw JSON, or an empty string when it cannot be read or there is no
				// user.
				return MetaSerializer.GetJson(profile.UserID + "PlayerReact/" + SceneName, "PlayerReactions");
			}
			return string.Empty;
		}
	}
}
