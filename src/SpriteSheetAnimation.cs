/*
 * Serializable wrapper that lets a list of frames appear as one field in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpriteSheetAnimation
{
    public List<Sprite> Sprites;
}
