/*
 * Stores translations per language, as encyclopedias of pages of key/translation definitions. One
 * persistent TranslationBase resolves keys against the current language and falls back to EN, then
 * FR. Language codes match without regard to case. An unknown code is retried with the system
 * language. Editing helpers add languages, rename or add pages, and build default encyclopedias
 * from LangageUsed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;


public class TranslationBase : MonoBehaviour {
    private static TranslationBase m_instance;
    [SerializeField]
    [HideInInspector]
    public List<Encyclopedia> Encyclopedias;

    [HideInInspector]
    public Encyclopedia current;
    [HideInInspector]
    public Encyclopedia previous;

    public string[] LangageUsed = {"FR", "EN", "IT", "SP", "GE", "CH", "JP", "RU", "PT" };

    public string FilePath;

    public static TranslationBase Instance
    {
        get { return m_instance; }
    }

    public void Awake()
    {
        GameObject[] instance = GameObject.FindGameObjectsWithTag ("LocalisationPrefab");
		// More than one tagged object means another copy already exists, so this one destroys
		// itself before touching the instance.
		if( instance.Length > 1 )
		{
			Destroy( gameObject );
			return;
		}
		m_instance = this;
		DontDestroyOnLoad( gameObject );
        ChangeLangage(RendaroTools.LanguageCode().ToUpper());
        // After startup both previous and current point to the same encyclopedia.
        previous = current;
    }

    public void NotifyLabelLangageChanged() {
    }

    // permet de changer la langue courante
    public void ChangeLangage(string extention) {
        previous = current;
        current = GetEncyclopedia(extention);
        NotifyLabelLangageChanged();
    }

    public string GetTranslationFor(string txtToTranslate, params object[] parameters) {
        // Removes carriage returns, spaces and line feeds at both ends so the key matches stored
        // keys.
        txtToTranslate = txtToTranslate.Trim(new char[] { '\r', ' ', '\n' });

        string translationTxt = GetTradInBase(current, txtToTranslate, parameters);

        // A result equal to its input means no page had the key. For example, a key missing in IT
        // is tried in EN, then FR. If every language misses, the key itself comes back.
        if (translationTxt == txtToTranslate || string.IsNullOrEmpty(translationTxt)) {
            Encyclopedia enBase = GetEncyclopedia("EN");
            translationTxt = GetTradInBase(enBase, txtToTranslate, parameters);
        }
        if (translationTxt == txtToTranslate || string.IsNullOrEmpty(translationTxt)) {
            Encyclopedia frBase = GetEncyclopedia("FR");
            translationTxt = GetTradInBase(frBase, txtToTranslate, parameters);
        }
        return translationTxt;
    }

    string GetTradInBase(Encyclopedia lang, string txtToTranslate, params object[] parameters ) {
        string translationTxt = lang.GetTranslationFor(txtToTranslate);
        // A params call with no arguments passes an empty array rather than null, so string.Format
        // still runs.
        if (parameters == null) {
            return translationTxt;
        }
        try {
            return string.Format(translationTxt, parameters);
        }
        catch (System.FormatException) {
            // A translation holding placeholders with no matching arguments is returned
            // unformatted.
            return translationTxt;
        }
    }

    public Encyclopedia GetEncyclopedia(string lang) {
        foreach (Encyclopedia encyclo in Encyclopedias) {
            if (string.Compare(lang, encyclo.Langage, true)== 0)
                return encyclo;
        }
        // A missing English version is logged, and the first encyclopedia is used in its place.
        if (string.Compare(lang, "EN", true) == 0) {
            Debug.LogError("Translation must have an English Version");
            return Encyclopedias[0];
        }
        else
            return GetEncyclopedia(GetLangExtension());
    }

    string GetLangExtension() {
        if(Application.systemLanguage == SystemLanguage.French)
            return "FR";
        return "EN";
    }

   
    //Permet de rajouter une langue dans les languages pris en compte
    public void AddEncyclopedia(string extention) {
        // No check is made for an existing code; GetEncyclopedia returns the first match.
        Encyclopedias.Add(new Encyclopedia(extention));
    }

    public void RenamePage(string oldName, string pageName) {
        foreach (Encyclopedia encyclo in Encyclopedias) {
            encyclo.RenamePage(oldName, pageName);
        }
    }

    public void CheckValidity() {
        // Defaults are created only when the list is null or empty; an existing list is left as
        // is.
        if(Encyclopedias == null || Encyclopedias.Count == 0 ) {
            Encyclopedias = new List<Encyclopedia>();
            foreach (string s in LangageUsed) {
                AddEncyclopedia(s);
            }
        }
    }
}

[System.Serializable]
public class Encyclopedia {
    public string Langage;
    public List<EncyclopediaPages> Pages;

    public Encyclopedia( string extention ) {
        Langage = extention;
        Pages = new List<EncyclopediaPages>();
    }

    public string GetTranslationFor(string txtToTranslate) {
        foreach(EncyclopediaPages page in Pages) {
            // Pages are searched in order, and the first result that differs from the input wins.
            string trad = page.GetTranslationFor(txtToTranslate);
            if (trad != txtToTranslate)
                return trad;
        }
        return txtToTranslate;
    }

    /* Permet de trouver la clef en local
     */
    public string GetKeyFromText(string TranslatedTxt) {
        foreach (EncyclopediaPages page in Pages) {
            // Reverse lookup: finds the key behind a translated text in the same way.
            string trad = page.GetKeyFromText(TranslatedTxt);
            if (trad != TranslatedTxt)
                return trad;
        }
        return TranslatedTxt;
    }

    // récupere la page du nom en paramètres, retourne null s'il n'existe pas
    public EncyclopediaPages GetPage(string name) {
        foreach(EncyclopediaPages page in Pages) {
            // Page names match exactly, with case.
            if (page.PageName == name) {
                return page;
            }
        }
        return null;
    }

    //Permet de renommer une page du nom d'origine ( oldName ) a son nouveau nom ( pageName )
    public void RenamePage(string oldName, string pageName) {
        foreach (EncyclopediaPages page in Pages) {
            // Every page with the old name is renamed, not only the first.
            if (page.PageName == oldName) {
                page.PageName = pageName;
            }
        }
    }

    //Ajoute une page PageName, retourne la page ou bien la page a ajouter si elle existe déjà
    public EncyclopediaPages TryAddPage(string pageName) {
        EncyclopediaPages page = GetPage(pageName);
        // Returns the existing page instead of adding a duplicate.
        if (page != null) {
            return page;
        }
        page = new EncyclopediaPages(pageName);
        Pages.Add(page);
        return page;
    }


}
[System.Serializable]
public class EncyclopediaPages {
    public string PageName;
    public List<Definition> Translation;
    /// <summary>
    /// Private, so Unity does not serialize it; it is reachable through tryToDelete.
    /// </summary>
    int m_deleteCount;

    public EncyclopediaPages(string name) {
        PageName = name;
        Translation = new List<Definition>();
    }

    public void Add(Definition newDef) {
        Translation.Add(newDef);
    }

    public Definition GetDefinitionFromKey(string key) {
        foreach (Definition def in Translation) {
            // String.CompareTo compares with the current culture, unlike the ordinal == used in
            // GetTranslationFor.
            if (def.Key.CompareTo(key) == 0)
                return def;
        }
        return null;
    }

    public string GetTranslationFor(string txtToTranslate) {
        foreach (Definition def in Translation) {
            // The first definition with the key wins, so later duplicates are never returned.
            if (def.Key == txtToTranslate)
                return def.Trad;
        }
        return txtToTranslate;
    }

    public string GetKeyFromText(string translatedTxt) {
        foreach (Definition def in Translation) {
            if (def.Trad == translatedTxt)
                return def.Key;
        }
        return translatedTxt;
    }

    public int tryToDelete {
        get {
            return m_deleteCount;
        }
        set {
            m_deleteCount = value;
        }
    }
}

[System.Serializable]
public class Definition : System.IComparable<Definition> {
    public string Key;
    public string Trad;
    public string Description;
    public System.DateTime Date;
    public bool forceChange;
    public Definition() {
        Key = "not set";
        Trad = "not set";
        Description = "not set";
    }
    public Definition(string clef, string trad, string desc, string date) {
        Key = clef;
        Trad = trad;
        Description = desc;
        // If parsing fails, Date is left as DateTime.MinValue.
        System.DateTime.TryParse(date, out Date);
    }

    public int CompareTo(Definition other) {
        // Orders definitions by key with a culture-sensitive comparison, so lists can be sorted by
        // key.
        return Key.CompareTo(other.Key);
    } 
}
