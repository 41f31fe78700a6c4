/*
 * Holds the player's progress as static in-memory state backed by ObscuredPrefs, plus PlayerPrefs
 * for audio: per-level best score and stars, total score and flowers, owned skins and achievement
 * progress. Each collection loads lazily from a text format in prefs. Save, Add and Unlock methods
 * change a collection, rewrite its pref string, and several of them then ask SocialManager to push
 * to the cloud. The Merge methods fold in cloud strings by keeping the larger of the local and
 * cloud values, or the union of sets. GetConcatensData joins the stored strings with '|' into one
 * combined value.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Reflection;
using Random = UnityEngine.Random;
using System.Text;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class SaveManager
{
    #region variables

    /// <summary>
    /// Sum of StarCount over all levels, recomputed by CurrentShurikenCount.
    /// </summary>
    public static int s_ShurikenCount;
    public static int s_ScoreCount;
    public static int s_FlowerCount;

    public static bool s_SoundEnable;
    public static bool s_musicEnable;

    /// <summary>
    /// Star count from the latest Save call, even when that call did not beat the stored best.
    /// </summary>
    public static int LastLevelShuriken;

    public static System.Action<bool> OnLeaderboardAnswer;

    /// <summary>
    /// Keyed by level name; stays null until Load or Save creates it.
    /// </summary>
    private static Dictionary<string, LevelSaveInformation> m_levelInformations;

    /// <summary>
    /// Keyed by achievement id and filled from prefs on the first GetAchievements call; definition
    /// data is attached separately by SetAchievementData.
    /// </summary>
    private static Dictionary<int, Achievement> m_achievement;

    private static List<string> m_collectedSkin;
    #endregion

    #region Save Methods

    /// <summary>
    /// Keeps the best result per level: star count and score are each replaced only when the new
    /// value is higher, or when forceReplace is set. For example, stored 2 stars/500 followed by
    /// Save(name, 3, 400) gives 3 stars/500. If the map is still null, a fresh empty one is created
    /// rather than loaded.
    /// </summary>
    public static void Save(string levelName, int starCount, int score, bool forceReplace = false)
    {
        LastLevelShuriken = starCount;

        if (m_levelInformations == null)
        {
            m_levelInformations = new Dictionary<string, LevelSaveInformation>();
        }

        if (m_levelInformations.ContainsKey(levelName))
        {
            if (m_levelInformations[levelName].StarCount < starCount | forceReplace)
            {
                m_levelInformations[levelName].StarCount = starCount;
            }

            if (m_levelInformations[levelName].Score < score | forceReplace)
            {
                m_levelInformations[levelName].Score = score;
            }
        }
        else //file doesn't contain current levelname
        {
            LevelSaveInformation info = new LevelSaveInformation(levelName, score, starCount);
            m_levelInformations.Add(levelName, info);
        }

        SavePlayerPref();
    }

    public static bool HasAds()
    {
        // Ads show only while the Ads pref is still its default 1 and HasRated is true; RemoveAds
        // sets the pref to 0.
        return ObscuredPrefs.GetInt("Ads", 1) > 0.5f && SaveManager.HasRated();
    }

    public static void RemoveAds()
    {
        Debug.Log("REMOVE ADS");
        ObscuredPrefs.SetInt("Ads", 0);
    }
    
    public static bool HasRated()
    {
        return ObscuredPrefs.GetInt("Rate", 0) > 0.5f;
    }
    
    public static void SetRate()
    {
        ObscuredPrefs.SetInt("Rate", 1);
    }
    
    

    public static DateTime GetLastGiftDate()
    {
        string lastGiftDateString = ObscuredPrefs.GetString("lastGiftDate");

        // With no stored value, the current time is returned.
        if (string.IsNullOrEmpty(lastGiftDateString))
        {
            return DateTime.Now;
        }

        return DateTime.Parse(lastGiftDateString);
    }
    
    public static void SetLastGiftDate(DateTime lastGiftDate)
    {
        // One day is added before storing, so SetLastGiftDate(Monday 12:00) makes GetLastGiftDate
        // return Tuesday 12:00. The format string round-trips through DateTime.Parse, including
        // the offset.
        lastGiftDate = lastGiftDate.AddDays(1);
        
        ObscuredPrefs.SetString("lastGiftDate", lastGiftDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz"));
    }
    
    public static int GetConsecutiveGift()
    { 
        return ObscuredPrefs.GetInt("consecutiveGift");
    }
    
    public static void SetConsecutiveGift(int consecutiveGift)
    {
        ObscuredPrefs.SetInt("consecutiveGift", consecutiveGift);
    }
    #endregion

    #region audio préférences
    /// <summary>
    /// Each flag defaults to enabled (missing key gives 1) and mutes its FMOD bus when off. The two
    /// buses have separate try blocks, so a missing sound bus still lets the music bus be set.
    /// </summary>
    public static void LoadAudioPreferences()
    {
        try
        {
            s_SoundEnable = PlayerPrefs.GetInt("Sound", 1) > 0.5f;

            FMOD.Studio.Bus bus = FMODUnity.RuntimeManager.GetBus("bus:/SOUND_DESIGN");
            if(bus != null)
                bus.setMute(!s_SoundEnable);
        }
        catch (FMODUnity.BusNotFoundException e)
        {
            Console.WriteLine(e);
        }
        
        try
        {
            s_musicEnable = PlayerPrefs.GetInt("Music", 1) > 0.5f;

            FMOD.Studio.Bus bus = FMODUnity.RuntimeManager.GetBus("bus:/MUSIC");

            if(bus != null)
                bus.setMute(!s_musicEnable);
        }
        catch (FMODUnity.BusNotFoundException e)
        {
            Console.WriteLine(e);
        }
    }
    
    

    public static void SaveSoundPreference(bool enable)
    {
        s_SoundEnable = enable;

        // Audio flags go to plain PlayerPrefs, not ObscuredPrefs, and the mute is applied at once.
        PlayerPrefs.SetInt("Sound", enable ? 1 : 0);

        try
        {
            FMOD.Studio.Bus bus = FMODUnity.RuntimeManager.GetBus("bus:/SOUND_DESIGN");

            if(bus != null)
                bus.setMute(!s_SoundEnable);
        }
        catch (FMODUnity.BusNotFoundException e)
        {
            Console.WriteLine(e);
        }
        
    }

    public static void SaveMusicPreference(bool enable)
    {
        s_musicEnable = enable;

        PlayerPrefs.SetInt("Music", enable ? 1 : 0);

        try
        {
            FMOD.Studio.Bus bus = FMODUnity.RuntimeManager.GetBus("bus:/MUSIC");

            if(bus != null)
                bus.setMute(!s_musicEnable);
        }
        catch(FMODUnity.BusNotFoundException e)
        {
            Console.WriteLine(e);
        }
    }
    #endregion

    /// <summary>
    /// The level name must give at least one piece after splitting on
    /// NindashTools.LevelNameSplitters. The leading piece is parsed as a number and turned into a
    /// two-digit GPGSIds field name, found by reflection. For example, a first piece of "7" looks
    /// up leaderboard_level_07. If the piece is not numeric or the field does not exist, nothing is
    /// reported.
    /// </summary>
    public static void ReportToLeaderboard(string LevelName, long value)
    {
        var splitedText = LevelName.Split(NindashTools.LevelNameSplitters, StringSplitOptions.RemoveEmptyEntries);
        int index = 0;
        Debug.Log("REPORT LEADERBOARD /////////////////////////////////////////////");
        if(Int32.TryParse(splitedText[0], out index))
        {
            string fieldName = "leaderboard_level_" + string.Format("{0:D2}", index);
            FieldInfo fieldInfo = typeof(GPGSIds).GetField(fieldName);
            string leaderboardID = string.Empty;

            if(fieldInfo != null)
            {
                leaderboardID = (string)fieldInfo.GetValue(null);
                
                Debug.Log(index + " : " + value);
                Social.ReportScore(value, leaderboardID, OnLeaderboardAnswer);
            }
        }
    }
    
    public static void  AddScore(int score)
    {
        // The total starts from s_ScoreCount as held in memory; that value is read from prefs only
        // by CurrentScoreCount and MergeScore, and the result overwrites the stored pref.
        s_ScoreCount += score;
        ObscuredPrefs.SetInt("SoulsCount", s_ScoreCount);
        
        SocialManager.Instance.SaveDataToCloud();
    }

    public static void AddFlowers(int flowers)
    {
        s_FlowerCount += flowers;

        ObscuredPrefs.SetInt("Flowers", s_FlowerCount);
        
        SocialManager.Instance.SaveDataToCloud();
    }
    
    public static void MergeScore(int score)
    {
        // The value is reread from prefs first so that the max compares the stored local value
        // with the cloud one. For example, local 120 and cloud 90 keep 120. No cloud push happens
        // here.
        CurrentScoreCount();
        s_ScoreCount = Math.Max(s_ScoreCount, score);
        ObscuredPrefs.SetInt("SoulsCount", s_ScoreCount);
    }
    
    public static void Mergeflowers(int flowers)
    {
        // Same as MergeScore, but for flowers.
        CurrentFlowers();
        s_FlowerCount = Math.Max(s_FlowerCount, flowers);
        ObscuredPrefs.SetInt("Flowers", s_FlowerCount);

    }

    #region Save file methods

    /// <summary>
    /// Writes each level as "[name:score:stars] ", for example "[L1:500:3] ". Load and
    /// MergeCloudLevelData parse this format by splitting on spaces, brackets and colons, so level
    /// names must contain none of those characters, and any format change must be made in all three
    /// methods.
    /// </summary>
    static void SavePlayerPref()
    {
        StringBuilder stringBuilder = new StringBuilder();

        foreach(KeyValuePair<string, LevelSaveInformation> keyValuePair in m_levelInformations)
        {
            stringBuilder.Append("[");
            stringBuilder.Append(keyValuePair.Value.Name);
            stringBuilder.Append(":");
            stringBuilder.Append(keyValuePair.Value.Score);
            stringBuilder.Append(":");
            stringBuilder.Append(keyValuePair.Value.StarCount);
            stringBuilder.Append("]");
            stringBuilder.Append(" ");
        }

        ObscuredPrefs.SetString("Save", stringBuilder.ToString());
    }

    /// <summary>
    /// The order is levels, score, skins, achievements, flowers, FX and auras, separated by '|'.
    /// This order and separator define the combined string.
    /// </summary>
    public static string GetConcatensData()
    {
        return ObscuredPrefs.GetString("Save") + "|"
              + ObscuredPrefs.GetInt("SoulsCount") + "|"
              + ObscuredPrefs.GetString("SkinCollection") + "|"
              + ObscuredPrefs.GetString("Achievement") + "|"
              + ObscuredPrefs.GetInt("Flowers") + "|"
              + ObscuredPrefs.GetString("AllFX") + "|"
              + ObscuredPrefs.GetString("AllAura");
    }

    public static void SaveCloudData()
    {
        Debug.Log("Cloud SAve");
        SocialManager.Instance.SaveDataToCloud();
    }

    public static Dictionary<string, LevelSaveInformation> Load()
    {
    	string save = ObscuredPrefs.GetString("Save");


        // The map is always replaced, so entries that were only in memory are discarded. When
        // nothing is stored, an empty map is left behind and null is returned.
        m_levelInformations = new Dictionary<string, LevelSaveInformation>();

        if (string.IsNullOrEmpty(save)) return null;

        string[] saveSubParts = save.Split(' ');


	    // SavePlayerPref ends every entry with a space, so the final piece after the split is the
	    // empty text that follows it.
	    for (int i = 0; i < saveSubParts.Length - 1; i++) //because , in split the last element will be empty
	    {
            if (!string.IsNullOrEmpty(saveSubParts[i]))
	        {
	            // For example, "[L1:500:3]" splits into "", "L1", "500", "3" and "", so
	            // parts[1..3] hold the name, the score and the stars.
	            string[] parts = saveSubParts[i].Split('[', ']', ':');

	            if(parts.Length >= 3)
                { 
	                string levelName = parts[1];
                    string levelScore = parts[2];
                    string levelRank = parts[3];


                    int levelRankResult = 0;
                    int levelScoreResult = 0;

                    // A number that fails to parse becomes 0; the entry is still added.
                    int.TryParse(levelRank, out levelRankResult);
                    int.TryParse(levelScore, out levelScoreResult);

                    LevelSaveInformation info = new LevelSaveInformation(levelName, levelScoreResult, levelRankResult);

                    // Dictionary.Add throws if the same level name appears twice in the saved
                    // string.
                    m_levelInformations.Add(levelName, info);
                }
	        }
        }
        
        // Refreshes s_ShurikenCount from the newly parsed map.
        CurrentShurikenCount();

        return m_levelInformations;
    }
    #endregion

    #region Achievments Methods

	/// <summary>
	/// Parses the saved text once and caches it; later calls return the same dictionary without
	/// rereading prefs. The format is "[id,value,state,step]" repeated. For example,
	/// "[3,10,1,2][4,0,0,0]" splits on brackets into "", "3,10,1,2", "", "4,0,0,0" and "". Only the
	/// pieces with four fields that all parse become entries.
	/// </summary>
	public static Dictionary<int, Achievement> GetAchievements ()
    {
        if (m_achievement == null)
        {
            m_achievement = new Dictionary<int, Achievement>();

            string save = ObscuredPrefs.GetString("Achievement");
            string[] subParts = save.Split('[', ']');

            for (int i = 0; i < subParts.Length; i++)
            {
                string[] parts = subParts[i].Split(new char[] { ',' });

                if (parts.Length >= 4)
                {
                    int id = -1;
                    int currentvalue = -1;
                    int achievementStats = -1;
                    int currentStep = -1;


                    if (int.TryParse(parts[0], out id) && int.TryParse(parts[1], out currentvalue) && int.TryParse(parts[2], out achievementStats)
                        && int.TryParse(parts[3], out currentStep))
                    {
                        Achievement achievement = new Achievement(id, currentvalue, achievementStats, currentStep);

                        m_achievement.Add(id, achievement);
                    }

                }
            }
        }

        return m_achievement;
	}

    /// <summary>
    /// For each cloud entry, the value, the state (by its numeric value) and the step each take the
    /// larger of local and cloud. For example, local value 5/step 1 and cloud value 8/step 0 give
    /// value 8 and step 1. Every cloud id must already exist locally, or the indexer throws
    /// KeyNotFoundException. The result is saved, which also triggers a cloud push.
    /// </summary>
    public static void MergeAchievement(string dataStringValue)
    {
        GetAchievements();

        string[] subParts = dataStringValue.Split('[', ']');

        for (int i = 0; i < subParts.Length; i++)
        {
            string[] parts = subParts[i].Split(new char[] { ',' });

            if (parts.Length >= 4)
            {
                int id = -1;
                int currentvalue = -1;
                int achievementStats = -1;
                int currentStep = -1;


                if (int.TryParse(parts[0], out id) && int.TryParse(parts[1], out currentvalue) && int.TryParse(parts[2], out achievementStats)
                    && int.TryParse(parts[3], out currentStep))
                {
                    m_achievement[id].CurentValue = Mathf.Max(m_achievement[id].CurentValue, currentvalue);
                    m_achievement[id].CurrentState = (AchievementStats)Mathf.Max((int)m_achievement[id].CurrentState, achievementStats);
                    m_achievement[id].CurrentStep = Mathf.Max(m_achievement[id].CurrentStep, currentStep);
                }
            }
        }
        
        SaveAchievements();
    }

    public static void SetAchievementData(AchievementData data)
    {
        // m_achievement must already exist, so GetAchievements has to run first.
        if (m_achievement.ContainsKey(data.id))
        {
            m_achievement[data.id].Datas = data;
        }
        else
        {
            // An id with no saved progress gets a new entry with value, state and step all 0
            // before its data is attached.
            m_achievement.Add(data.id, new Achievement(data.id, 0, 0, 0));
            m_achievement[data.id].Datas = data;
        }

    }

	/// <summary>
	/// Adds value to the progress. Only when the state is Lock and a next threshold exists is the
	/// value compared with Steps[CurrentStep]. For example, Steps {10, 50}, step 0 and value 8 plus
	/// 3 gives 11, which is at least 10, so a popup titled Ach_title_NN is shown and the state
	/// becomes Collectable. The step is not advanced here. Progress below the threshold stays in
	/// memory until some later SaveAchievements call.
	/// </summary>
	public static void UpdateAchievementValue(int id, int value)
	{
		if (m_achievement == null)
        {
		    GetAchievements();
        }
	    if(!m_achievement.ContainsKey(id))
	    {
            Debug.LogError("Entry not found: " + id);
	        return;
	    }

        m_achievement[id].CurentValue += value;

        if (m_achievement[id].CurrentState != AchievementStats.Lock) return;
        if (m_achievement[id].CurrentStep >= m_achievement[id].Datas.Steps.Count) return;

        if (m_achievement[id].CurentValue >= m_achievement[id].Datas.Steps[m_achievement[id].CurrentStep])
        {
            // Needs a scene object tagged "AchievPopup" with an AchievementPopup component.
            GameObject.FindGameObjectWithTag("AchievPopup").
                GetComponent<AchievementPopup>().
                AddAchievement("Ach_title_" + string.Format("{0:D2}", id));
            m_achievement[id].CurrentState = AchievementStats.Collectable;
            SaveAchievements();
        }
	}

    /// <summary>
    /// The reward uses CurrentStep - 1, so CurrentStep must already be at least 1 here. Once the
    /// step reaches the number of thresholds the achievement becomes Collected, and a value that
    /// already meets the next threshold makes it Collectable, instead of returning to Lock.
    /// </summary>
    public static void CollecAchievement(int id)
    {
        // For example, Flower {5, 20} with CurrentStep 1 grants 5 flowers. AddFlowers also saves
        // and pushes to the cloud.
        AddFlowers(m_achievement[id].Datas.Flower[m_achievement[id].CurrentStep - 1]);
        m_achievement[id].CurrentState = AchievementStats.Lock;

        if (m_achievement[id].CurrentStep >= m_achievement[id].Datas.Steps.Count)
        {
            m_achievement[id].CurrentState = AchievementStats.Collected;
        }
        else if (m_achievement[id].CurentValue >= m_achievement[id].Datas.Steps[m_achievement[id].CurrentStep])
        {
            m_achievement[id].CurrentState = AchievementStats.Collectable;
        }

        SaveAchievements();
        
  
    }

    /// <summary>
    /// Writes "[id,value,state,step]" entries with no separator, the format that GetAchievements
    /// and MergeAchievement parse. The id comes from Datas, so every entry needs its data attached
    /// before saving.
    /// </summary>
    public static void SaveAchievements()
    {
    	if (m_achievement == null) return;

        StringBuilder stringBuilder = new StringBuilder();

        foreach(Achievement ach in m_achievement.Values)
        {
            stringBuilder.Append("[");
            stringBuilder.Append(ach.Datas.id);
            stringBuilder.Append(",");
            stringBuilder.Append(ach.CurentValue);
            stringBuilder.Append(",");
            stringBuilder.Append((int)ach.CurrentState);
            stringBuilder.Append(",");
            stringBuilder.Append(ach.CurrentStep);
            stringBuilder.Append("]");
        }

        ObscuredPrefs.SetString("Achievement", stringBuilder.ToString());
        Debug.Log("cloud achievement :" + stringBuilder.ToString());
        
        SocialManager.Instance.SaveDataToCloud();
    }

   		#endregion

    /// <summary>
    /// merge the local datat with a saved cloud data string
    /// </summary>
    public static void MergeCloudLevelData(string datas)
    {
        Debug.Log("merge cloud data: " + datas);
        
        if (string.IsNullOrEmpty(datas)) return;
        
        // Local saves are loaded first when the map is missing or empty, so the cloud data is
        // merged against them.
        if (m_levelInformations == null || m_levelInformations.Count == 0)
            Load();
    
        string[] saveSubParts = datas.Split(new char[]{' '});
    
        for (int i = 0; i < saveSubParts.Length - 1; i++) //because , in split the last element will be empty
        {
            if (!string.IsNullOrEmpty(saveSubParts[i]))
            {
                string[] parts = saveSubParts[i].Split('[', ']', ':');
    
                if (parts.Length >= 4)
                {
                    string levelName = parts[1];
                    string levelScore = parts[2];
                    string levelRank = parts[3];
    
                    int levelRankResult = 0;
                    int levelScoreResult = 0;
    
                    int.TryParse(levelRank, out levelRankResult);
                    int.TryParse(levelScore, out levelScoreResult);
    
                    LevelSaveInformation info = new LevelSaveInformation(levelName, levelScoreResult, levelRankResult);
    
                    // Score and stars each keep their larger value independently. For example,
                    // local 500/2 and cloud 400/3 become 500/3. Levels not yet present are added
                    // as they are.
                    if(m_levelInformations.ContainsKey(levelName))
                    {
                        LevelSaveInformation backupInfo = m_levelInformations[levelName];
                        m_levelInformations[levelName].Score = Math.Max(backupInfo.Score, levelScoreResult);
                        m_levelInformations[levelName].StarCount = Math.Max(backupInfo.StarCount, levelRankResult);
                    }
                    else
                    {
                        m_levelInformations.Add(levelName, info);
                    }
                }
            }
        }
        
        // The merged levels are stored locally only; no cloud push happens here.
        SavePlayerPref();
    }
    
    /// <summary>
    /// Loads first when the map is missing or empty. For example, levels with 3, 2 and 1 stars give
    /// 6, which is also cached in s_ShurikenCount.
    /// </summary>
    public static int CurrentShurikenCount()
    {
        if (m_levelInformations == null || m_levelInformations.Count == 0)
            Load();
        int shurikenCount = 0;

        foreach(KeyValuePair<string, LevelSaveInformation> keyValuePair in m_levelInformations)
        {
            shurikenCount += keyValuePair.Value.StarCount;
        }

        s_ShurikenCount = shurikenCount;

        return shurikenCount;
    }

    public static int CurrentScoreCount()
    {
        // Refreshes the static value from prefs, dropping any in-memory value not yet written.
        s_ScoreCount = ObscuredPrefs.GetInt("SoulsCount");
        return s_ScoreCount;
    }

    public static int CurrentFlowers()
    {
        s_FlowerCount = ObscuredPrefs.GetInt("Flowers");
        
        return s_FlowerCount;
    }

    /// <summary>
    /// A linear search comparing Name with culture-sensitive string.Compare instead of a dictionary
    /// lookup; returns null when no level matches.
    /// </summary>
    public static LevelSaveInformation GetInformation(string sceneName)
    {
        if (m_levelInformations == null) Load();

        foreach(KeyValuePair<string, LevelSaveInformation> keyValuePair in m_levelInformations)
        {
            if(string.Compare(keyValuePair.Value.Name, sceneName) == 0)
            {
                return keyValuePair.Value;
            }
        }

        return null;

    }

    public static int GetBestScoreFor(string from)
    {
        LevelSaveInformation infos = GetInformation(from);

        if (infos != null)
        {
            return infos.Score;
        }

        // A level with no record gives 0.
        return 0;
    }


    #region Skin methods
    /// <summary>
    /// A new skin is added once, with an analytics event that carries the skin name under the key
    /// "score". The whole space-separated collection is then rewritten and pushed to the cloud,
    /// even when the skin was already owned.
    /// </summary>
    public static void UnlockSkin(string skinName)
    {
        if (m_collectedSkin == null)
        {
            LoadSkin();
        }

        if (!HasSkin(skinName))
        {
            string eventName = "SKIN_UNLOCKED";

            Dictionary<string, object> eventParams = new Dictionary<string, object>
            {
                { "score", skinName }
            };

            UnityEngine.Analytics.AnalyticsEvent.Custom(eventName, eventParams);
            
            m_collectedSkin.Add(skinName);
        }

        StringBuilder sb = new StringBuilder();

        foreach (string collected in m_collectedSkin)
        {
            sb.Append(collected);
            sb.Append(" ");
        }

        ObscuredPrefs.SetString("SkinCollection", sb.ToString());
        
        SocialManager.Instance.SaveDataToCloud();
    }

    public static void MergeSkin(string datas)
    {
        Debug.Log("merge skin: " + datas);
    
        if (m_collectedSkin == null)
        {
            LoadSkin();
        }
    
        // The string is rebuilt from the local list, and only the cloud skins not yet owned are
        // appended. The result is stored locally without a cloud push.
        StringBuilder sb = new StringBuilder();

        foreach (string collected in m_collectedSkin)
        {
            sb.Append(collected);
            sb.Append(" ");
        }
        
        string[] cloudDatas = datas.Split(new char[]{' '});

        foreach (string skin in cloudDatas)
        {
            if (!m_collectedSkin.Contains(skin))
            {
                m_collectedSkin.Add(skin);
                sb.Append(skin);
                sb.Append(" ");
            }
        }
        
        ObscuredPrefs.SetString("SkinCollection", sb.ToString());
    }
    
    public static void LoadSkin()
    {
        // "Skin000" is the default when nothing is stored. A saved collection ends with a space,
        // so the list then also holds an empty string.
        m_collectedSkin = ObscuredPrefs.GetString("SkinCollection", "Skin000").Split(' ').ToList();
        

    }

    public static bool HasSkin(string skinName)
    {
        if (m_collectedSkin == null)
        {
            LoadSkin();
        }

        return m_collectedSkin.Contains(skinName);
    }
    #endregion

    /// <summary>
    /// Returns the highest leading number among the level names. For example, names starting with
    /// "3" and "12" give 12. A name that does not parse counts as 0, and no levels give 0.
    /// </summary>
    public static int GetLastLevelUnocked()
    {
        if(m_levelInformations == null)
        {
            Load();
        }

        int cur = 0;

        foreach(KeyValuePair<string, LevelSaveInformation> keyValuePair in m_levelInformations)
        {
            if(!string.IsNullOrEmpty(keyValuePair.Key))
            {
                int res = 0;

                Int32.TryParse(keyValuePair.Key.Split(NindashTools.LevelNameSplitters, StringSplitOptions.RemoveEmptyEntries)[0], out res);

                cur = Math.Max(cur, res);
            }
        }

        return cur;
    }

    /// <summary>
    /// Only in-memory state is reset and no pref is written. The audio flags become true, but the
    /// buses are not unmuted. Methods that reload on an empty level map, such as
    /// CurrentShurikenCount, read the stored levels back.
    /// </summary>
    public static void ClearSave()
    {
        Debug.Log("ClearSave");
        if (m_levelInformations != null)
        {
            m_levelInformations.Clear();
        }

        if (m_collectedSkin != null)
        {
            m_collectedSkin.Clear();
        }

        s_ShurikenCount = 0;
        s_ScoreCount = 0;
        s_FlowerCount = 0;

        s_SoundEnable = true;
        s_musicEnable = true;
        if (m_achievement != null)
        {
            m_achievement.Clear();
        }
       

        
    }

}

/// <summary>
/// Holds one level's best record. Ordering compares Name only, using culture-sensitive string
/// comparison.
/// </summary>
public class LevelSaveInformation : IComparable<LevelSaveInformation>
{
    public string Name;
    public int Score;
    public int StarCount;

    public LevelSaveInformation (string name, int score, int starCount)
    {
        Name = name;
        Score = score;
        StarCount = starCount;
    }

    public int CompareTo(LevelSaveInformation other)
    {
        return Name.CompareTo(other.Name);
    }
}
