/*
 * Runs a three-step hint sequence for one puzzle. Start fills the per-step delays, StartTimer
 * attaches the shared pin marker from InventoryUI, and each Update advances a normalized progress
 * that the marker shows. Clicking the marker calls Immediate, which shows the current step's
 * localized text or a picture through PopUpManager, restarts the delay and moves to the next step.
 * Nothing advances until StartTimer has run. StopTimer and Off detach from the marker, and after
 * Off the timer never restarts.
 */
using System;
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;
using Quadanor.Core.Localization;
using Quadanor.Core.Saver;
using Quadanor.Core.Texts;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.Events;

public class Hint : MonoBehaviour
{
    public PopUpType Type = PopUpType.Hint;
    public int IDHint;
    public int FirstHintTime = 3;
    public int SecondHintTime = 5;
    public int ThirdHintTime = 7;    
    public bool IsWithoutData;
    public bool Minute;
    public ScriptableLocalization FirstHint;
    public ScriptableLocalization SecondHint;
    public ScriptableLocalization ThirdHint;

    /// <summary>
    /// Passed as the last argument of every PopUpManager.Show call in Immediate.
    /// </summary>
    private float hintTime = 5f;
    private int[] times;
    private ScriptableLocalization[] m_titles;
    private string title;
    /// <summary>
    /// Index of the current step into times and Titles; after the third hint it is held at 2.
    /// </summary>
    private int numTimer;
    private float timer;
    private float timeNormalize;
    private bool timerOn;
    private bool off;
    private PinHintMarker hintMarker;

    public event Action HintOffEvent;

    /// <summary>
    /// Built once on first use, so reassigning FirstHint, SecondHint or ThirdHint afterwards has no
    /// effect.
    /// </summary>
    ScriptableLocalization[] Titles
    {
        get
        {
            if (m_titles == null)
            {
                m_titles = new ScriptableLocalization[3];

                m_titles[0] = FirstHint;
                m_titles[1] = SecondHint;
                m_titles[2] = ThirdHint;
            }

            return m_titles;
        }
    }

    public bool IsOffHint
    {
        get { return off; }
    }

    void Start ()
    {
        InitTimeHints();
    }
	
	void Update ()
    {
        TimerUpdate();
    }

    public void StartTimer()
    {
        hintMarker = InventoryUI.Instance.PinHintMarker;

        if (off == false)
        {
            timerOn = true;
        }

        // Removing first keeps Immediate subscribed only once when StartTimer runs repeatedly.
        hintMarker.OnClick.RemoveListener(Immediate);
        hintMarker.OnClick.AddListener(Immediate);      
    }

    public void Off()
    {
        StopTimer();
       
        off = true;

        if (HintOffEvent != null)
            HintOffEvent.Invoke();
    }

    public void StopTimer()
    {
        // Without a prior StartTimer there is no marker to hide or detach from.
        if (hintMarker == null) return;
        timerOn = false;

        hintMarker.Show(false);
        hintMarker.OnClick.RemoveListener(Immediate);
    }

    //==========================================================================================================================
    // Hint logic

    private void InitTimeHints()
    {
        times = new int[3];

        if (Minute )
        {
            FirstHintTime *= 60;
            SecondHintTime *= 60;
            ThirdHintTime *= 60;
        }


        times[0] = FirstHintTime;
        times[1] = SecondHintTime;
        times[2] = ThirdHintTime;

        times[0] = 60;
        times[1] = 60;
        times[2] = 120;
    }

    void TimerUpdate()
    {
        if (IsWithoutData)
            return;

        if (timerOn == false || numTimer > times.Length -1)
        {
            return;
        }
        hintMarker.SetProgress(timeNormalize);

        // A zero delay is skipped so it is never divided by. With a 60-second delay, 30 seconds in
        // gives 0.5, and growth stops once the value reaches 1.
        if (times[numTimer] > 0 && timeNormalize < 1)
        {
            timer += Time.deltaTime;
            timeNormalize = timer / times[numTimer];
        }
    }
   
    public void Immediate()
    {
        if (numTimer >= Titles.Length) return;

        
        title = Titles[numTimer].GetText(IDHint);
        string titleUse = title;

        if(Type == PopUpType.Hint)
            titleUse = TextFormatter.VerticalWrap(20, title);

        // The localized text "Picture", compared after wrapping, shows the sprite at the current
        // step's index from HintPictureContainer instead of text.
        if (titleUse == "Picture")
        {
            PopUpManager.Instance.Show(PopUpType.Picture, string.Empty, string.Empty, gameObject.GetComponent<HintPictureContainer>().PictureContainer[numTimer], hintTime);
        
        }
        else if (Quadanor.Core.Settings.LanguageSettings.GetInstance().GetLanguge() == eLanguage.Сhinese || Quadanor.Core.Settings.LanguageSettings.GetInstance().GetLanguge() == eLanguage.Japanese)
        {
            // Chinese and Japanese text gets a second wrap at width 10 on top of any hint wrap.
            PopUpManager.Instance.Show(Type, TextFormatter.VerticalWrapAsian(10, titleUse), String.Empty, hintTime);
        }
        else
        {
            PopUpManager.Instance.Show(Type, titleUse, String.Empty, hintTime);
        }
        // Every shown hint starts the next delay again from zero; a hint switched off stays off.
        timeNormalize = timer = 0f;
        timerOn = off == false;

        numTimer++;

        // After the third hint the index stays at 2 with a 1-second delay, so the third hint
        // becomes available again about a second after each showing.
        if (numTimer >= Titles.Length)
        {
            numTimer = 2;
            times[2] = 1;
        }
        
    }
}
