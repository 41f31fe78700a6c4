/*
 * Two-step reset button: the first click only asks for confirmation on the label, and any later
 * click deletes both preference stores and the SaveManager save.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class ClearSaveButton : MonoBehaviour
{
    public Text Label;

    bool m_sure = false;

    public void OnClic()
    {
        if (m_sure == true)
        {
            ObscuredPrefs.DeleteAll();
            PlayerPrefs.DeleteAll();
            SaveManager.ClearSave();

        }
        else
        {
            m_sure = true;
            Label.text = "tu es sur?";
        }
    }
}
