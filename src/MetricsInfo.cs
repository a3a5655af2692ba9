/*
 * Draws an on-screen performance readout with immediate-mode GUI. Update keeps a smoothed frame
 * time, and OnGUI shows it as milliseconds and frames per second, plus the DevText label. Each
 * label sits in a full-width strip anchored to the top, middle or bottom of the screen. Font size
 * and strip height are fractions of the screen size captured once in Start, so they do not follow
 * later resolution changes.
 */
using UnityEngine;
using System;

public class MetricsInfo : MonoBehaviour
{
    public Font Font;

    public Boolean ShowFPS = true;
    public Boolean ShowPlaytime = true;
    public int FontSize = 8;
    public string DevText = "DEV: 1.** (*)";
    public Color FontColor = Color.white;
    public TextAnchor AnchorFPS = TextAnchor.LowerRight;
    public TextAnchor AnchorTime = TextAnchor.UpperRight;

    private float deltaTime;
    private Vector2 screenSize;

    void Start()
    {
        screenSize.x = Screen.width;
        screenSize.y = Screen.height;
        Debug.Log("Build: " + DevText);
    }

    void Update()
    {
        // Exponential moving average: each frame moves 10% of the way toward the latest frame
        // time, so 0.020 and a 0.030 s frame give 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        if (ShowFPS)
        {
            ShowFpsGUI();
        }
        
        if (ShowPlaytime)
        {
            ShowTimeGUI();
        }
    }

    void ShowFpsGUI()
    {
        GUIStyle style = new GUIStyle();
        style.alignment = AnchorFPS;
        // FontSize is a percentage of screen height, using integer division: a 1080 px screen at 8
        // gives 86.
        style.fontSize = (int)screenSize.y * FontSize / 100;
        style.normal.textColor = FontColor;
        style.font = Font;

        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(GetRect(AnchorFPS), text, style);
    }

    void ShowTimeGUI()
    {
        GUIStyle style = new GUIStyle();
        style.alignment = AnchorTime;
        style.fontSize = (int)screenSize.y * FontSize / 100;
        style.normal.textColor = FontColor;
        style.font = Font;

        GUI.Label(GetRect(AnchorTime), DevText, style);
    }

    Rect GetRect(TextAnchor anchor)
    {
        switch (anchor)
        {
            case TextAnchor.UpperLeft:
            case TextAnchor.UpperCenter:
            case TextAnchor.UpperRight:
                // Each strip spans the full width and is 2% of screen height tall; the style's
                // alignment places the text within it.
                return new Rect(0, 0, screenSize.x, screenSize.y * 2 / 100);

            case TextAnchor.MiddleLeft:
            case TextAnchor.MiddleCenter:
            case TextAnchor.MiddleRight:
                return new Rect(0, screenSize.y / 2, screenSize.x, screenSize.y * 2 / 100);
            case TextAnchor.LowerLeft:
            case TextAnchor.LowerCenter:
            case TextAnchor.LowerRight:
            default:
                // The bottom strip starts 2% above the lower edge, so a 1080 px screen gives y
                // 1058.4; the default case lands here too.
                return new Rect(0, screenSize.y - (screenSize.y * 2 / 100), screenSize.x, screenSize.y * 2 / 100);
        }
    }

}
