using System.Reflection;
using UnityEngine;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The developers' tools screen: the particle capture (Space), a screenshot and a texture
        /// download from the address of the player's setting.
        /// </summary>
        private static void BuildDeveloper(GamePlayer player)
        {
            MainCamera();
            ParticleCapture capture = Add<ParticleCapture>(Obj("ParticleCapture"));
            ParticleSystem effect = Add<ParticleSystem>(Obj("Effect"));
            foreach ((string name, object value) in new (string, object)[] { ("framerate", 30), ("resolutionX", 256), ("resolutionY", 256), ("pSystem", effect) })
            {
                typeof(ParticleCapture).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(capture, value);
            }
            Transform canvas = Add<Canvas>(Ui("Canvas", null)).transform;
            Press("ScreenshotButton", canvas, Add<SA_ScreenShotMaker>(Obj("SA_ScreenShotMaker")).GetScreenshot);
            WWWTextureLoader loader = Add<WWWTextureLoader>(Obj("WWWTextureLoader"));
            Press("LoadTextureButton", canvas, () => loader.LoadTexture(player.Settings.TextureUrl));
        }
    }
}
