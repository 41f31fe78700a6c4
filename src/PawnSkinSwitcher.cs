using UnityEngine;

public class PawnSkinSwitcher : MonoBehaviour
{
    public GameObject NinjaVisual;
    public GameObject NinjetteVisual;

    // Start is called before the first frame update
    void Start()
    {
        // Skin names carry a number after four prefix characters; 100 and above use the second
        // model, as does 0 when the name does not parse.
        string skin = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Skin", "Skin000");
        int skinIndex = 0;
        int.TryParse(skin.Substring(4), out skinIndex);
        NinjaVisual.SetActive(skinIndex < 100);
        NinjetteVisual.SetActive(skinIndex >= 100);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
