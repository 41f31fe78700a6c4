/*
 * Holds one skin's assets as a component on a prefab: its material, sprite lists for each movement
 * state, a shuriken sprite, trail and line colours, a ground-trail prefab and FMOD event paths.
 * Other components read these fields once the prefab is instantiated.
 */
using System.Collections.Generic;
using UnityEngine;

public class NinjaSkin : MonoBehaviour
{
    public Material material;

    public List<Sprite> IdleSprites;
    public List<Sprite> DashSprites;
    public List<Sprite> SlideSprite;
    public List<Sprite> StrikeSprites;
    public Sprite Shuriken;

    [Header("FX")]
    public Material TrailMaterial;
    public Gradient TrailGradient;
    public Gradient lineGradient;
    /// <summary>
    /// NinjaVisualFX asks the pool manager for a pool of this prefab and takes one copy from it on
    /// each dash.
    /// </summary>
    public GameObject TrailGroundSpecific;


    [Header("Sounds")]
    [FMODUnity.EventRef]
    public string DashSound = "event:/FOLEYS/PLAYER/FOL_Player_Dash";
    [FMODUnity.EventRef]
    public string LooseLifeSound = "event:/FOLEYS/PLAYER/FOL_Player_Hit";
    [FMODUnity.EventRef]
    public string DiesSound = "event:/FOLEYS/PLAYER/FOL_Player_Die";
    [FMODUnity.EventRef]
    public string SlashSound = "event:/FOLEYS/PLAYER/FOL_Player_Slash";
    [FMODUnity.EventRef]
    public string ShurikenFX = "event:/FOLEYS/PLAYER/FOL_Player_ShurikenThrow";
}
