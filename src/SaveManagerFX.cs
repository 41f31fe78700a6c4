/*
 * Tracks which FX and aura cosmetics the player owns and which one of each is selected. The owned
 * IDs sit in static lists that load lazily from ObscuredPrefs as comma-terminated strings such as
 * "3,7,". AddFX and AddAura append an ID, save it and push to the cloud. The Merge methods reload
 * from prefs and add cloud IDs in memory only. SetCurent and SetCurentAura store the selection
 * immediately; adding an item never changes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

public class SaveManagerFX
{
    static List<int> m_fxOwnedIDs;
    static List<int> m_AuraOwnedIDs;

    /// <summary>
    /// -1 means the selection has not been loaded yet; the getters reload while the value is
    /// negative.
    /// </summary>
    static int m_curentIDFX = -1;
    static int m_curentIDAura = -1;

    #region FXCollection
    public static void LoadFXs()
    {
        // The selected ID defaults to 0 when nothing is stored.
        m_curentIDFX = ObscuredPrefs.GetInt("FX", 0);

        string save = ObscuredPrefs.GetString("AllFX");

        m_fxOwnedIDs = new List<int>();

        // The trailing comma leaves an empty last piece, which is skipped. Non-numeric pieces are
        // dropped, and duplicates in the stored string are kept.
        string[] FXIDs = save.Split(new char[] {','});

        foreach (string id in FXIDs)
        {
            if (string.IsNullOrEmpty(id)) continue;


            int fxId = -1;

            if (Int32.TryParse(id, out fxId))
            {
                m_fxOwnedIDs.Add(fxId);
            }
        }
    }

    /// <summary>
    /// Reloads from prefs, then appends the cloud IDs not already owned; nothing is saved, so the
    /// merge stays in memory until SaveFX runs.
    /// </summary>
    public static void MergeFX(string dataStringValue)
    {
        LoadFXs();

        string[] FXIDs = dataStringValue.Split(new char[] { ',' });

        foreach (string id in FXIDs)
        {
            if (string.IsNullOrEmpty(id)) continue;

            int fxId = -1;

            if (Int32.TryParse(id, out fxId) && !m_fxOwnedIDs.Contains(fxId))
            {
                m_fxOwnedIDs.Add(fxId);
            }
        }
    }
    #endregion

    #region AuraCollection
    public static void LoadAuras()
    {
        m_curentIDAura = ObscuredPrefs.GetInt("Aura", 0);

        string save = ObscuredPrefs.GetString("AllAura");

        m_AuraOwnedIDs = new List<int>();

        string[] auraIDs = save.Split(new char[] { ',' });

        foreach (string id in auraIDs)
        {
            if (string.IsNullOrEmpty(id)) continue;

            int AuraId = -1;

            if (Int32.TryParse(id, out AuraId))
            {
                m_AuraOwnedIDs.Add(AuraId);
            }
        }
    }

    /// <summary>
    /// Same as MergeFX: IDs not already owned are appended, not persisted here.
    /// </summary>
    public static void MergeAura(string dataStringValue)
    {
        LoadAuras();

        string[] auraIDs = dataStringValue.Split(new char[] { ',' });

        foreach (string id in auraIDs)
        {
            if (string.IsNullOrEmpty(id)) continue;

            int auraId = -1;

            if (Int32.TryParse(id, out auraId) && !m_AuraOwnedIDs.Contains(auraId))
            {
                m_AuraOwnedIDs.Add(auraId);
            }
        }
    }
    #endregion

    /// <summary>
    /// Writes every owned ID followed by a comma, so [3, 7] becomes "3,7,". The list is iterated
    /// directly, so it must already be loaded.
    /// </summary>
    public static void SaveFX()
    {
        StringBuilder IDs = new StringBuilder();

        foreach(int id in m_fxOwnedIDs)
        {
            IDs.Append(id + ",");
        }

        ObscuredPrefs.SetString("AllFX", IDs.ToString());
        SocialManager.Instance.SaveDataToCloud();
    }

    public static void SaveAura()
    {
        StringBuilder IDs = new StringBuilder();

        foreach (int id in m_AuraOwnedIDs)
        {
            IDs.Append(id + ",");
        }

        ObscuredPrefs.SetString("AllAura", IDs.ToString());
        SocialManager.Instance.SaveDataToCloud();
    }

    public static bool HasFX(int id)
    {
        if (m_fxOwnedIDs == null) LoadFXs();

        return m_fxOwnedIDs.Contains(id);
    }

    public static bool HasAura(int id)
    {
        if (m_AuraOwnedIDs == null) LoadAuras();

        return m_AuraOwnedIDs.Contains(id);
    }

    public static void AddFX(int id)
    {
        if (m_fxOwnedIDs == null) LoadFXs();

        if(!m_fxOwnedIDs.Contains(id))
            m_fxOwnedIDs.Add(id);

        SaveFX();

        //the m_curentIDFX will be saved when the player will choose it in the skin list
    }

    public static void AddAura(int id)
    {
        if (m_AuraOwnedIDs == null) LoadAuras();

        if (!m_AuraOwnedIDs.Contains(id))
            m_AuraOwnedIDs.Add(id);

        SaveAura();
        //the m_curentIDAura will be saved when the player will choose it in the skin list
    }

    /// <summary>
    /// Compares with the cached selection without loading it; before any load the cache is -1, so
    /// no ID matches.
    /// </summary>
    public static bool IsCurentFX(int id)
    {
        return m_curentIDFX == id;
    }

    public static bool IsCurentAura(int id)
    {
        return m_curentIDAura == id;
    }

    public static void SetCurent(int fxid)
    {
        m_curentIDFX = fxid;
        ObscuredPrefs.SetInt("FX", fxid);
    }

    public static void SetCurentAura(int fxid)
    {
        m_curentIDAura = fxid;
        ObscuredPrefs.SetInt("Aura", fxid);
    }

    /// <summary>
    /// Loads on first use. A stored negative ID would make every read reload from prefs.
    /// </summary>
    public static int GetCurentFX
    {
        get
        {
            if (m_curentIDFX < 0)
            {
                LoadFXs();
            }

            return m_curentIDFX;
        }
    }
    public static int GetCurentAura
    {
        get
        {
            if (m_curentIDAura < 0)
            {
                LoadAuras();
            }

            return m_curentIDAura;
        }
    }
}
