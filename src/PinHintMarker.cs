/*
 * Drives the on-screen hint marker. Hint pushes progress into SetProgress, which shows the marker,
 * fills ProgressImage and turns HintOn on once progress is essentially complete. InvokeHint raises
 * OnClick, which Hint subscribes to, and reports the help use.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PinHintMarker : MonoBehaviour
{
    public Image ProgressImage;
    public GameObject HintOn;

    public UnityEvent OnClick;
    Hint owner;

    void Start()
    {
    }    

    public void Show(bool Value)
    {
        gameObject.SetActive(Value);
    }

    public void SetProgress(float Value)
    {
        ShowMarker();
        ProgressImage.fillAmount = Value;

        // The tolerance absorbs float error: 0.99995 counts as complete, 0.999 does not.
        if (1-Value < 0.0001)        
            HintEndProgress(true);        
        else
            HintEndProgress(false);
    }
    
    public void InvokeHint()
    {
        OnClick.Invoke();
        AchievementWatcher.Instance.HelpUsed();
    }

    void ShowMarker()
    {
        if(!gameObject.activeSelf)
            Show(true);
    }

    void HintEndProgress(bool Value)
    {
        if (HintOn.activeSelf != Value)
        {
            HintOn.SetActive(Value);
        }
    }
}
