/*
 * Restores whether the cube puzzle was solved. One frame after start it sets
 * CubeSolvedInSave.satisfied from LoadState. LoadState returns true only when a Location_01 save
 * exists and the current user's saved PlayerReactions contain an entry whose NameGO is
 * CubeSolvedInteraction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Quadanor.Core.Saver;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.User;
using Quadanor.Riddlord.Managers;

namespace Quadanor.Riddlord.Interactions
{
    public class CubeLoading : MonoBehaviour
    {
        public Condition CubeSolvedInSave;

        IEnumerator Start ()
        {
            // Waiting one frame lets every other Start run before the condition is set.
            yield return null;

            CubeSolvedInSave.satisfied = LoadState();
        }

        string m_cubeSolvedInSaveKey {
            get {
                return ProfilesManager.GetCurrentUser().UserID + "_CUBE_SOLVED_IN_SAVE";
            }
        }

        public bool LoadState()
        {
            if (Saver.ifSaved(TransitionManager.Scenes.Location_01.ToString()))
            {

                // The reactions are read for the active scene, which need not be Location_01 even
                // though that save's existence gates the read.
                MetaPlayerReact Data = (MetaPlayerReact)MetaSerializer.DeserializeFromJson<MetaPlayerReact>(ProfilesManager.GetCurrentUser().UserID + "PlayerReact/" + SceneManager.GetActiveScene().name, "PlayerReactions");

                if (Data.PlayerReactions != null && Data.PlayerReactions.Length > 0)
                {
                 
                    for (int i = (Data.PlayerReactions.Length-1); i >= 0; i--)
                    {
                        if (Data.PlayerReactions[i].NameGO.Equals("CubeSolvedInteraction"))
                        {                       
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
