/*
 * Tracks play time and hint use for the three locations and reports Steam achievements when a
 * location is finished. A lazily created, scene-persistent component owns a SceneDatasHolder. Load
 * or Clear creates that holder from the current user's stored JSON. Init hooks scene loads, which
 * save progress, retarget tracking and report the location just left. Update adds frame time to
 * the current location, and a coroutine saves every few seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quadanor.Core.Saver;
using Quadanor.Core.User;
using Quadanor.Riddlord.Managers;
using System.Runtime.Serialization.Json;
using UnityEngine;
using static SteamWrapper;
using Quadanor.Core;

#pragma warning disable 3021

public class AchievementWatcher : MonoBehaviour
{
    /// <summary>
    /// 1260 seconds (21 minutes), a strict upper bound on one location's time for its time
    /// achievement.
    /// </summary>
    private const float MAX_TIME_IN_SCENE = 60 * 21;
    /// <summary>
    /// 3660 seconds, compared against the summed time of all stored locations when Location_03 is
    /// passed.
    /// </summary>
    private const float MAX_TIME_IN_GAME = 60 * 61;
    /// <summary>
    /// Seconds between automatic saves in SaveRoutine.
    /// </summary>
    private const float SAVE_INTERVAL = 5;

    private static AchievementWatcher _instance;
    /// <summary>
    /// The first access builds a GameObject carrying this component and keeps it across scene
    /// loads; later accesses return that same component.
    /// </summary>
    public static AchievementWatcher Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("[MANAGER] Achievements watcher").AddComponent<AchievementWatcher>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    [SerializeField] private SceneDatasHolder _holder;


    public void Init()
    {
        // On every scene load, progress is saved and tracking moves to the new scene. A cutscene
        // that follows a location marks that location as passed; for example, loading CutScene_2_3
        // reports Location_02's achievements.
        Singleton<TransitionManager>.Instance.OnSceneLoadedEvent.AddListener(
            (TransitionManager.Scenes scene) =>
            {
                if (_holder != null)
                {
                    Save();
                    // For scenes not in the holder, such as cutscenes, the current entry stays on
                    // the last location, so Update keeps adding time to it.
                    _holder.ChooseScene(scene);
                }

                switch (scene)
                {
                    case TransitionManager.Scenes.CutScene_1_2:
                        ScenePassed(TransitionManager.Scenes.Location_01);
                        break;

                    case TransitionManager.Scenes.CutScene_2_3:
                        ScenePassed(TransitionManager.Scenes.Location_02);
                        break;

                    case TransitionManager.Scenes.OutroScene:
                        ScenePassed(TransitionManager.Scenes.Location_03);
                        break;
                }
            }
        );
        // Autosave runs on this component for as long as its transform exists.
        StartCoroutine(SaveRoutine());
    }

    public void Clear()
    {
        // Replaces all progress with fresh zeroed entries for the three locations and overwrites
        // the stored record at once.
        _holder = new SceneDatasHolder();
        _holder.Init();

        Save();
    }

    public void Save()
    {
        // The key is the current user's ID followed by "Achievements", so each profile keeps its
        // own record; nothing is written while no holder exists.
        if (_holder != null)
            MetaSerializer.SerializeToJson(_holder, ProfilesManager.GetCurrentUser().UserID + "Achievements", "Achievements");
    }

    public void Load()
    {
        object data = MetaSerializer.DeserializeFromJson<SceneDatasHolder>(ProfilesManager.GetCurrentUser().UserID + "Achievements", "Achievements");
        // With no stored data a fresh holder is used, and Init then seeds the three locations into
        // it.
        _holder = data == null ? new SceneDatasHolder() : (SceneDatasHolder)data;
        _holder.Init();
    }

    public void HelpUsed()
    {
        // Only the current location is flagged, and saving here persists the flag without waiting
        // for the next autosave.
        _holder.HelpUsed();
        Save();
    }

    public void ScenePassed(TransitionManager.Scenes scene)
    {

        // Each returned achievement is sent to Steam; an empty list reports nothing.
        List<Achievements> achievements = _holder.GetAchievements(scene);
        foreach (Achievements achievement in achievements)
            SteamWrapper.ReportAchievement(achievement);
    }

    private void Update()
    {
        // Time counts only outside loading and while timeScale is between 0.9 and 1.1, so paused
        // (0) or sped-up play adds nothing.
        if (_holder == null || Singleton<TransitionManager>.Instance.IsLoading || Time.timeScale > 1.1f || Time.timeScale < 0.9f)
            return;

        _holder.Tick();
    }

    private IEnumerator SaveRoutine()
    {
        // The loop ends once this component's object is destroyed, because a destroyed transform
        // tests as false.
        while (transform)
        {
            yield return new WaitForSeconds(SAVE_INTERVAL);
            Save();
        }
    }

    /// <summary>
    /// Per-location record stored in the JSON; Time is in seconds.
    /// </summary>
    [Serializable]
    private class SceneData
    {
#pragma warning disable 0649
        public TransitionManager.Scenes Scene;
        public float Time;
        public bool HelpUsed;

    }

    [Serializable]
    private class SceneDatasHolder
    {
        [SerializeField] private List<SceneData> _sceneDatas;
        /// <summary>
        /// Points into _sceneDatas. While it is null, Tick and HelpUsed do nothing.
        /// </summary>
        private SceneData _currentScene;

        public void Init()
        {
            // A loaded non-empty list is kept unchanged; seeding happens only when it is missing
            // or empty.
            if (_sceneDatas == null || _sceneDatas.Count == 0)
            {
                _sceneDatas = new List<SceneData>();
                AddScene(TransitionManager.Scenes.Location_01);
                AddScene(TransitionManager.Scenes.Location_02);
                AddScene(TransitionManager.Scenes.Location_03);
            }
        }

        private void AddScene(TransitionManager.Scenes scene)
        {
            _sceneDatas.Add(new SceneData()
            {
                Time = 0,
                HelpUsed = false,
                Scene = scene
            });
        }

        public void Tick()
        {
            if (_currentScene == null)
                return;

            _currentScene.Time += Time.deltaTime;
        }

        public void HelpUsed()
        {
            if (_currentScene == null)
                return;

            _currentScene.HelpUsed = true;
        }

        public void ChooseScene(TransitionManager.Scenes scene)
        {
            // A scene with no entry leaves the current selection as it was.
            var sceneData = _sceneDatas.FirstOrDefault((data) => data.Scene == scene);
            if (sceneData != null)
                _currentScene = sceneData;
        }

        /// <summary>
        /// For example, Location_01 with HelpUsed false and Time 900 yields both level-1
        /// achievements, while Time 1300 yields only the no-hints one.
        /// </summary>
        public List<Achievements> GetAchievements(TransitionManager.Scenes scene)
        {
            var sceneData = _sceneDatas.FirstOrDefault((data) => data.Scene == scene);

            List<Achievements> achievements =  new List<Achievements>();
            if (sceneData != null)
            {
                if (!sceneData.HelpUsed)
                {
                    switch (scene)
                    {
                        case TransitionManager.Scenes.Location_01:
                            achievements.Add(Achievements.COMPLETE_LVEL_1_WITHOUT_HINTS);
                            break;

                        case TransitionManager.Scenes.Location_02:
                            achievements.Add(Achievements.COMPLETE_LVEL_2_WITHOUT_HINTS);
                            break;

                        case TransitionManager.Scenes.Location_03:
                            achievements.Add(Achievements.COMPLETE_LVEL_3_WITHOUT_HINTS);
                            break;
                    }
                }

                // Strictly below: 1259.9 seconds qualifies, 1260 does not.
                if (sceneData.Time < MAX_TIME_IN_SCENE)
                {
                    switch (scene)
                    {
                        case TransitionManager.Scenes.Location_01:
                            achievements.Add(Achievements.COMPLETE_LVEL_1_IN_20_MIN);
                            break;

                        case TransitionManager.Scenes.Location_02:
                            achievements.Add(Achievements.COMPLETE_LVEL_2_IN_20_MIN);
                            break;

                        case TransitionManager.Scenes.Location_03:
                            achievements.Add(Achievements.COMPLETE_LVEL_3_IN_20_MIN);
                            break;
                    }
                }
            }

            // Game-wide checks run only for Location_03, even if it has no entry. For example,
            // times of 1200, 1300 and 1100 sum to 3600, which is under 3660 and earns the hour
            // achievement. The no-hints achievement needs every entry unflagged.
            if (scene == TransitionManager.Scenes.Location_03)
            {
                float sum = _sceneDatas.Sum((data) => data.Time);
                if (sum < MAX_TIME_IN_GAME)
                    achievements.Add(Achievements.COMPLETE_GAME_IN_ONE_HOUR);

                bool noHelpUsed = _sceneDatas.All((data) => !data.HelpUsed);
                if (noHelpUsed)
                    achievements.Add(Achievements.COMPLETE_GAME_WITHOUT_HINTS);
            }

            return achievements;
        }
    }
}
