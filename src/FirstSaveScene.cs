/*
 * CreateFirstSave invokes EventSave only when Saver reports no save under the active scene's name.
 */
using Quadanor.Core.Saver;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class FirstSaveScene : MonoBehaviour
{

    void Start()
    {

    }

    public UnityEvent EventSave;

    public void CreateFirstSave()
    {
        Scene currentScene = SceneManager.GetActiveScene();

        if(!Saver.ifSaved(currentScene.name))
             EventSave.Invoke();
    }
}
