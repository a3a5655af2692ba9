/*
 * Conditions are boolean flags matched by an integer hash. AllConditions lists them and is reached
 * two ways: Instance finds the list for the active scene, and InstanceOriginal loads a shared list
 * from Resources/AllConditions. CheckCondition looks up the required hash in both lists and
 * compares the satisfied flags. Reset clears every flag in a list.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	public class AllConditions : ResettableScriptableObject {

        public Condition[] conditions;
        public static bool isOriginalAllConditionsInstance = false;


        static AllConditions instance;
		static AllConditions instanceOriginal;

        const string loadPath = "AllConditions";


        /// <summary>
        /// Lookup order: the cached list, then any loaded AllConditions, then the Resources asset
        /// named after the active scene. The setter bypasses this lookup.
        /// </summary>
        public static AllConditions Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType<AllConditions>();
                }

                if (!instance)
                {
                    instance = Resources.Load<AllConditions>(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                }

                if (!instance)
                {
                    Debug.LogWarning("AllConditions has not been created yet. It will be create automatically. Make sure it is created inside Resources folder.");
                }

                if(Application.isPlaying && instance)
                {
                    
                    // In play mode, a list not named after the active scene is swapped out. For
                    // example, a cached Menu list with Level1 active loads Resources Level1, and
                    // the instance becomes null if no such asset exists.
                    if (instance.name != UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
                    {
                        Debug.Log("Instance was changed IN RUNTIME from " + instance.name + " to " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

                        instance = Resources.Load<AllConditions>(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

                    }

                }
                

                return instance;
            }
            set
            {
                instance = value;
            }
        }

		public static AllConditions InstanceOriginal
		{
			get
			{

				if (!instanceOriginal)
				{
                    instanceOriginal = Resources.Load<AllConditions>(loadPath);
				}

				if (!instanceOriginal)
				{
					Debug.LogWarning("AllConditions has not been created yet. It will be create automatically. Make sure it is created inside Resources folder.");
				}

				return instanceOriginal;
			}
			set
			{
				instanceOriginal = value;
			}
		}



		/// <summary>
		/// A null list is left alone; otherwise every condition's satisfied flag becomes false.
		/// </summary>
		public override void Reset()
		{
            if (conditions == null)
            {
                return;
            }

			for (int i = 0; i < conditions.Length; i++)
			{
				conditions[i].satisfied = false;
			}
		}

        public static bool CheckCondition(Condition requiredCondition)
		{
            AllConditions sceneAsset = Instance;
			AllConditions sharedAsset = InstanceOriginal;
			// A missing asset has only logged its warning; its list is left out.
            Condition[] sceneConditions = sceneAsset ? sceneAsset.conditions : null;
			Condition[] sharedConditions = sharedAsset ? sharedAsset.conditions : null;


			Condition targetCondition = null;

			// Each list is scanned in full and its last hash match wins. The shared list is
			// scanned second, so its match overrides one from the scene list.
			if (sceneConditions != null && sceneConditions.Length > 0 && sceneConditions[0] != null)
			{
				for (int i = 0; i < sceneConditions.Length; i++)
				{
					if (sceneConditions[i].hash == requiredCondition.hash)
					{
						targetCondition = sceneConditions[i];
					}
				}
			}

			if (sharedConditions != null && sharedConditions.Length > 0 && sharedConditions[0] != null)
			{
				for (int i = 0; i < sharedConditions.Length; i++)
				{
					if (sharedConditions[i].hash == requiredCondition.hash)
					{
						targetCondition = sharedConditions[i];
					}
				}
			}

			if (!targetCondition)
			{
				return false;
			}


			// Compares the flags rather than returning satisfied. If the stored flag is false, a
			// required condition with satisfied false returns true. No match in either list
			// returns false.
			return targetCondition.satisfied == requiredCondition.satisfied;
		}
	}




	public class Condition : ScriptableObject {
		
		public string description;
		public bool satisfied;
		/// <summary>
		/// CheckCondition matches on this value, not on the object reference.
		/// </summary>
		public int hash;
    }
}
