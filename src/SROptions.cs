/*
 * Supplies the options of the shared SROptions instance: jumps between locations that hide the
 * debug panel after starting a transition, a puzzle-solving shortcut, a save-string dump to the
 * log, quitting, an inventory handedness switch, read-only system information strings, and save,
 * load and step-load commands. The Category and DisplayName attributes group and label these
 * members. The location commands and the handedness switch look up their manager objects lazily
 * and cache them in fields of the single instance, so later calls reuse the object already found.
 */
using SRF;
using System;
using System.ComponentModel;
using System.Diagnostics;
using UnityEngine;
using Quadanor.Core;
using Quadanor.Core.Saver;
using Quadanor.Riddlord.Inventory;
using Quadanor.Riddlord.Managers;
using Quadanor.Riddlord.Helpers;
using UnityEngine.SceneManagement;

public partial class SROptions
{
    /// <summary>
    /// Maps one to one onto InventorySide in the ChangeHand setter.
    /// </summary>
    public enum Hand
    {
        Left,
        Right
    }

    /// <summary>
    /// The last chosen hand, returned by the getter even when no layout was found to apply it to.
    /// </summary>
    private Hand m_hand;
    private InventoryLayout m_inventoryLayout;
    /// <summary>
    /// Cached on the first successful lookup by any location command and then shared by all three.
    /// </summary>
    private TransitionManager m_transitionManager;

    //--------------------
    // Locations
    [Category("Locations")]
    public void LocationThree()
    {
        // The first call resolves the singleton; if it is missing, only a warning is logged, with
        // no transition and no panel hiding.
        if (m_transitionManager == null)
        {
            if (Singleton<TransitionManager>.Instance != null)
            {
                m_transitionManager = Singleton<TransitionManager>.Instance;
                // Scenes values are combined with a bitwise OR, so the location is requested
                // together with the UI scene.
                m_transitionManager.Transition(TransitionManager.Scenes.Location_03 | TransitionManager.Scenes.UI);
                SRDebug.Instance.HideDebugPanel();
            }
            else
            {
                UnityEngine.Debug.LogWarning("Something went wrong with going to Location Three. Cannot find TransitionManager!");
            }
        }
        else
        {
            m_transitionManager.Transition(TransitionManager.Scenes.Location_03 | TransitionManager.Scenes.UI);
            SRDebug.Instance.HideDebugPanel();
        }
    }

    [Category("Locations")]
    public void LocationOne()
    {
        // Same lazy lookup and location-plus-UI transition as LocationThree, here for the first
        // location.
        if (m_transitionManager == null)
        {
            if (Singleton<TransitionManager>.Instance != null)
            {
                m_transitionManager = Singleton<TransitionManager>.Instance;
                m_transitionManager.Transition(TransitionManager.Scenes.Location_01 | TransitionManager.Scenes.UI);
                SRDebug.Instance.HideDebugPanel();
            }
            else
            {
                UnityEngine.Debug.LogWarning("Something went wrong with going to Location One. Cannot find TransitionManager!");
            }
        }
        else
        {
            m_transitionManager.Transition(TransitionManager.Scenes.Location_01 | TransitionManager.Scenes.UI);
            SRDebug.Instance.HideDebugPanel();
        }
    }

    [Category("Locations")]
    public void LocationTwo()
    {
        // Same pattern again, for the second location.
        if (m_transitionManager == null)
        {
            if (Singleton<TransitionManager>.Instance != null)
            {
                m_transitionManager = Singleton<TransitionManager>.Instance;
                m_transitionManager.Transition(TransitionManager.Scenes.Location_02 | TransitionManager.Scenes.UI);
                SRDebug.Instance.HideDebugPanel();
            }
            else
            {
                UnityEngine.Debug.LogWarning("Something went wrong with going to LocationTwo. Cannot find TransitionManager!");
            }
        }
        else
        {
            m_transitionManager.Transition(TransitionManager.Scenes.Location_02 | TransitionManager.Scenes.UI);
            SRDebug.Instance.HideDebugPanel();
        }
    }

    [Category("Sweeeet!")]
    public void SolvePuzzle()
    {
        // Does nothing when no PuzzleSolver singleton exists.
        if (Singleton<PuzzleSolver>.Instance != null)
        {
            Singleton<PuzzleSolver>.Instance.Solve();
        }
    }

    [Category("Sweeeet!")]
    public void CopySaves()
    {
        // Builds the save string for the active scene's name and only writes it to the log.
        var dataString = PlayerReactStack.GetInstance().GetSaveString(SceneManager.GetActiveScene().name);
        UnityEngine.Debug.Log(dataString);
    }

    [Category("Sweeeet!")]
    public void QuitGame()
    {
        Application.Quit();
    }

    //--------------------

    [Category("Sweeeet!")]
    public Hand ChangeHand
    {
        get
        {
            return m_hand;
        }
        set
        {
            m_hand = value;

            // The layout is searched with FindObjectOfType until one is found; if none exists, the
            // setter returns with the hand stored but not applied.
            if (m_inventoryLayout == null)
            {
                m_inventoryLayout = UnityEngine.Object.FindObjectOfType<InventoryLayout>();

                if (m_inventoryLayout == null)
                {
                    return;
                }
            }

            // Example: choosing Left sets the layout anchor to InventorySide.LEFT, and Right sets
            // it to RIGHT.
            switch (m_hand)
            {
                case Hand.Left:
                    m_inventoryLayout.Anchor = InventorySide.LEFT;
                    break;
                case Hand.Right:
                    m_inventoryLayout.Anchor = InventorySide.RIGHT;
                    break;
            }
        }
    }

    [DisplayName("System Lenguage")]
    [Category("System Information")]
    public string SystemLenguage
    {
        get
        {
            // Returns the enum name of the system language Unity reports, such as English.
            return Application.systemLanguage.ToString();
        }
    }

    [DisplayName("Shader Model")]
    [Category("System Information")]
    public string GraphicsDeviceShaderLavel
    {
        get
        {
            string str = string.Empty;

            // Maps known SystemInfo.graphicsShaderLevel values to labels padded with spaces to
            // equal width; for example, 45 gives the OpenGL ES 3.1 label, and an unlisted level
            // such as 31 gives Undefined.
            switch (SystemInfo.graphicsShaderLevel)
            {
                case 50:
                    str = "Shader Model 5.0          ";
                    break;
                case 46:
                    str = "OpenGL 4.1 capabilities   ";
                    break;
                case 45:
                    str = "OpenGL ES 3.1 capabilities";
                    break;
                case 40:
                    str = "Shader Model 4.0          ";
                    break;
                case 35:
                    str = "OpenGL ES 3.0 capabilities";
                    break;
                case 30:
                    str = "Shader Model 3.0          ";
                    break;
                case 25:
                    str = "Shader Model 2.5          ";
                    break;
                case 20:
                    str = "Shader Model 2.0          ";
                    break;
                default:
                    str = "Undefined                 ";
                    break;
            }

            return str;
        }
    }

    [DisplayName("Level Device")]
    [Category("System Information")]
    public string IsHiEndDevice
    {
        get
        {
            string s = "Low";
            // Shows Hi when SysInfo reports a high-end device, otherwise Low.
            if (SysInfo.IsHiEndDevice())
            {
                s = "Hi";
            }

            return s;
        }
    }

    [DisplayName("Load Step")]
    [Category("Saver")]
    public void LoadStep()
    {
        // The saver commands forward straight to the Saver instance, without touching scenes or
        // the debug panel.
        Saver.GetInstance().LoadStep();
    }

    [DisplayName("Load")]
    [Category("Saver")]
    public void Load()
    {
        Saver.GetInstance().Load();
    }

    [DisplayName("Save")]
    [Category("Saver")]
    public void Save()
    {
        Saver.GetInstance().Save();
    }
}
