/*
 * Keeps the achievement definitions and passes progress updates and collection on to SaveManager,
 * acting as a singleton that survives scene loads once Awake has run. Progress updates set a
 * static dirty flag, and Update turns that flag into a SaveManager write at most once per 10
 * seconds of real time. SaveAchievements writes at once instead. On Awake it asks SaveManager for
 * stored achievements, then hands it each configured AchievementData. Two counters sum the steps
 * defined and the steps already reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    public List<AchievementData> Datas;
    private static AchievementManager m_instance;
    /// <summary>
    /// Dirty flag: set by every progress update, even one rejected for lack of an instance, and
    /// cleared after each save.
    /// </summary>
    private static bool m_needChange;

    public static AchievementManager Instance {
        get {
            return m_instance;
        }
    }

    void Awake() {
        // Each Awake overwrites the static instance, so static calls reach the most recently
        // awakened manager.
        m_instance = this;
        DontDestroyOnLoad(gameObject);
        LoadAchievement();
    }

    static float m_lastTimeSave;
    public void Update() {
        if (!Application.isPlaying) {
            return;
        }
        if (!m_needChange) 
            return;
        // m_lastTimeSave starts at 0, so the first save waits until 10 seconds after startup. For
        // example, a change at 4s is saved at 10s, and a change at 12s waits until 20s.
        if ( (Time.realtimeSinceStartup - m_lastTimeSave) < 10) {
            return;
        }
        SaveManager.SaveAchievements();
        m_needChange = false;
        m_lastTimeSave = Time.realtimeSinceStartup;
    }

    public static void SaveAchievements() {
        if (!Application.isPlaying) {
            return;
        }
        if (m_instance == null) {
            Debug.LogError("Achievement Not Loaded, Save not possible");
            return;
        }
        SaveManager.SaveAchievements();
        m_needChange = false;
    }

    static public void UpdateStaticAchievement(int id, int value) {
        // The flag is raised before the null check, so a save is still requested when no manager
        // exists.
        m_needChange = true;
        if (m_instance == null) {
            Debug.LogError("Achievement Not Loaded: " + id);
            return;
        }
        m_instance.UpdateAchievement(id, value);
    }

    public void UpdateAchievement(int id, int value) {
        SaveManager.UpdateAchievementValue(id, value);
    }

    static public void CollectAchievement(int id) {
        SaveManager.CollecAchievement(id);
    }

    private void LoadAchievement() {
        SaveManager.GetAchievements();

        foreach(AchievementData data in Datas) {
            SaveManager.SetAchievementData(data);
        }
    }

    /// <summary>
    /// Sums the step count of each definition; two achievements with 3 and 2 steps give 5.
    /// </summary>
    public int GetTotalItem() {
        int count = 0;
        foreach (AchievementData data in Datas) {
            count += data.Steps.Count;
        }
        return count;
    }

    public int GetUnlocktem() {
        int count = 0;
        foreach (AchievementData data in Datas) {
            // Reads the saved progress for each definition's id and adds its reached step.
            count +=  SaveManager.GetAchievements()[data.id].CurrentStep;
        }
        return count;
    }
}

[System.Serializable]
public class AchievementData {
    public int id;
    public List<int> Steps;
    public List<int> Flower;
    public string tips;
}

public class Achievement {
    public AchievementData Datas;
    public int CurentValue;
    public AchievementStats CurrentState;
    public int CurrentStep;

    public Achievement( int id, int value, int state, int step) {
        CurentValue = value;
        // The integer state is cast straight to the AchievementStats enum.
        CurrentState = (AchievementStats)state;
        CurrentStep = step;
    }
}
