/*
 * Builds the illustration viewer. A full-screen BG button calls the viewer's OnClic. A hidden
 * Panel holds the picture, the translated name and the description. The Panel's Animator fires
 * Close at 0.3 into the Close clip, and that call lands on the IlluCloser on the same Panel, which
 * is handed the same BG image as the viewer.
 */
using UnityEngine;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// An enemy's illustration, loaded additively by PresentMob; a tap plays the close clip,
        /// whose end calls IlluCloser.Close.
        /// </summary>
        private static void BuildPresentMobs(GamePlayer player)
        {
            IlluViewer viewer = Add<IlluViewer>(Ui("IlluViewer", null));
            viewer.BG = Press("BG", viewer.transform, viewer.OnClic).GetComponent<UnityEngine.UI.Image>();
            viewer.Panel = Ui("Panel", viewer.transform);
            viewer.Panel.SetActive(false);
            viewer.MyAnimator = Add<Animator>(viewer.Panel);
            viewer.MyAnimator.AddEvent("Close", 0.3f, "Close");
            Add<IlluCloser>(viewer.Panel).BG = viewer.BG;
            viewer.Illu = Picture("Illu", viewer.Panel.transform);
            viewer.Name = Add<TranslatedText>(Ui("Name", viewer.Panel.transform));
            viewer.Description = Add<TranslatedText>(Ui("Description", viewer.Panel.transform));
        }
    }
}
