using System.Collections.Generic;
using UnityEngine;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The rating popup, loaded additively by the story map: three shurikens, then the rate and
        /// later buttons once it has opened.
        /// </summary>
        private static void BuildRateUS(GamePlayer player)
        {
            GameObject top = Ui("RateUsPopup", Add<Canvas>(Ui("RateUsCanvas", null)).transform);
            NindashRateUsPopup popup = Add<NindashRateUsPopup>(top);
            popup.controler = Add<Animator>(top);
            popup.Shurikens = new List<GameObject>();
            for (int i = 1; i <= 3; i++)
            {
                popup.Shurikens.Add(Picture("Shuriken" + i, top.transform).gameObject);
            }
            popup.Button = Ui("Buttons", top.transform);
            popup.Button.SetActive(false);
            Press("RateButton", popup.Button.transform, popup.RateAccept);
            Press("LaterButton", popup.Button.transform, popup.RateCanceled);
        }
    }
}
