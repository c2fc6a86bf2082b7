/*
 * Holds the game's level settings: the missions, which are the child objects of MissionsContainer
 * collected in Awake, plus a serialized list of arcade settings. Lookups by id search missions
 * first, then arcades, and fall back to the first arcade. Reading Arcade picks a difficulty by a
 * per-player test state and in wave mode advances a stored index on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelManager : Singleton<LevelManager>
{
    [SerializeField]
    public LevelSettings Hell;

    [SerializeField]
    private Transform MissionsContainer;

    [SerializeField]
    private List<LevelSettings> arcades;

    /// <summary>
    /// Each value is an index into arcades, so the list needs at least four entries for the value
    /// 3.
    /// </summary>
    public int[] ArcadeWaveDifficultyLevel = {0, 1, 0, 2, 1, 3, 2, 1, 0};

    private List<LevelSettings> missions;


    /// <summary>
    /// Not a plain getter: in wave mode every read moves the wave index forward.
    /// </summary>
    public LevelSettings Arcade => GetArcadeSettings();

    public List<LevelSettings> Missions => missions;


    private void Awake()
    {
        FillMissions();
    }

    public LevelSettings GetLevelSettings(string missionId)
    {
        LevelSettings result = GetMissionById(missionId);
        if (result == null)
        {
            // A null or unknown id falls back to the first arcade.
            return arcades[0];
        }
        return result;
    }

    private LevelSettings GetMissionById(string missionId)
    {
        if (missionId == null)
        {
            return null;
        }
        LevelSettings result = missions.FirstOrDefault(m => m.MissionId == missionId);
        if (result != null)
        {
            return result;
        }
        result = arcades.FirstOrDefault(m => m.MissionId == missionId);
        return result;
    }

    private void FillMissions()
    {
        missions = new List<LevelSettings>();
        foreach (Transform mission in MissionsContainer)
        {
            // Adds one entry per direct child, in hierarchy order.
            missions.Add(mission.GetComponent<LevelSettings>());
        }
    }

    private LevelSettings GetArcadeSettings()
    {
        if (PlayerData.ABArcadeTestState == ABArcadeTestState.Wave)
        {
            int difficulty = ArcadeWaveDifficultyLevel[PlayerData.ABArcadeTestWaveIndex];
            PlayerData.ABArcadeTestWaveIndex++;
            // Example: index 8 reads difficulty 0, then becomes 9, which equals the table length,
            // so it wraps to 0.
            if (PlayerData.ABArcadeTestWaveIndex >= ArcadeWaveDifficultyLevel.Count())
            {
                PlayerData.ABArcadeTestWaveIndex = 0;
            }
            return arcades[difficulty];
        }
        else
        {
            if (PlayerData.ABArcadeTestState == ABArcadeTestState.AlwaysEasy)
            {
                return arcades.First();
            }
            else
            {
                // Any state other than Wave or AlwaysEasy gets the last, hardest-listed arcade.
                return arcades.Last();
            }
        }
    }
}
