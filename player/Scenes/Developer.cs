using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The developers' tools screen: the particle capture (Space), a screenshot and a texture
        /// download from the address of the player's setting, each showing its result's size, and
        /// the id factory's next id and a random string.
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
            SA_ScreenShotMaker maker = Add<SA_ScreenShotMaker>(Obj("SA_ScreenShotMaker"));
            Press("ScreenshotButton", canvas, maker.GetScreenshot);
            Text screenshot = Label("ScreenshotText", canvas);
            maker.OnScreenshotReady = texture => screenshot.text = "Screenshot " + texture.width + " x " + texture.height;
            WWWTextureLoader loader = Add<WWWTextureLoader>(Obj("WWWTextureLoader"));
            Press("LoadTextureButton", canvas, () => loader.LoadTexture(player.Settings.TextureUrl));
            Text downloaded = Label("TextureText", canvas);
            loader.OnLoad += texture => downloaded.text = texture == null ? "Download failed" : "Texture " + texture.width + " x " + texture.height;
            Text id = Label("IdText", canvas);
            Press("NextIdButton", canvas, () => id.text = SA_IdFactory.NextId + " " + SA_IdFactory.RandomString);
        }
    }
}
