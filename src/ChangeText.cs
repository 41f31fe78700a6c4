/*
 * Sets the translation of key "param" with one of two names, picked at random with roughly equal
 * chance, as its format argument.
 */
using UnityEngine;

public class ChangeText : MonoBehaviour {
    public TranslatedText LocalisedText;

    public void ChangeTextParams() {
        string txtToTranslate = Random.value > 0.5f ? "Bill" : "Endive";
        LocalisedText.SetTextParameter("param", txtToTranslate);
    }
}
