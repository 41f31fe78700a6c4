/*
 * Shows one saved counter (souls score, shurikens or flowers, chosen by InfoEnum) in a label. It
 * polls SaveManager every frame unless AutoUpdate is off, and rewrites the label only when the
 * text changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulsCountPanel : MonoBehaviour
{
    public SaveInfoEnum InfoEnum;
    public Text SoulCountLabel;
    public bool AutoUpdate = true;
    /// <summary>
    /// Starting at "-1" makes the first CheckText write the label unless the counter reads exactly
    /// -1.
    /// </summary>
    private string m_curentInfo =  "-1";
    void Awake()
    {
        CheckText();
    }

    public void SetText()
    {
        SoulCountLabel.text = m_curentInfo;
    }

    void Update()
    {
        if (!AutoUpdate)
            return;
        CheckText();
    }

    public void CheckText()
    {
        // An enum value without a case leaves newValue empty, which blanks the label.
        string newValue = string.Empty;
        switch (InfoEnum)
        {
            case (SaveInfoEnum.Souls):
                newValue =  SaveManager.CurrentScoreCount().ToString();
                break;
            case (SaveInfoEnum.Shuriken):
                newValue = SaveManager.CurrentShurikenCount().ToString();
                break;
            case (SaveInfoEnum.flowers):
                newValue = SaveManager.CurrentFlowers().ToString();
                break;
        }
        if(string.Compare(m_curentInfo, newValue) != 0)
        {
            m_curentInfo = newValue;
            SetText();
        }
    }
}
