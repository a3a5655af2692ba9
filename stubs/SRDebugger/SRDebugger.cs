// Stand-in for the SRDebugger in-game debug panel (SRF, SRDebug), written for this project.
// A plain stand-in: no panel is drawn, it only records whether the panel would be visible; Engine.Reset hides it.
namespace SRF
{
    public sealed class SRDebug
    {
        public static SRDebug Instance { get; } = new SRDebug();

        static SRDebug() { UnityEngine.Engine.ResetHooks += () => Instance.IsDebugPanelVisible = false; }

        SRDebug() { }

        /// <summary>Stand-in record: true after ShowDebugPanel, false after HideDebugPanel.</summary>
        public bool IsDebugPanelVisible { get; private set; }

        public void ShowDebugPanel() { IsDebugPanelVisible = true; }
        public void HideDebugPanel() { IsDebugPanelVisible = false; }
    }
}
