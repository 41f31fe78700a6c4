/*
 * A Text whose assigned strings are looked up in TranslationBase when one exists, and shown raw
 * otherwise; the stored text acts as the key.
 */
using UnityEngine.UI;

public class TranslatedText : Text
{
	public string Key;

	void Start() {
        if (TranslationBase.Instance != null) {
            // Going through the overridden setter translates the serialized text on start.
            text = TranslationBase.Instance.GetTranslationFor(base.text);
        }
	}

    public override string text {
        get {
            return base.text;
        }
        set {
            if (TranslationBase.Instance != null) {
                base.text = TranslationBase.Instance.GetTranslationFor(value);
            }
            else {
                base.text = value;
            }
        }
    }

    public void SetTextParameter(string key, params string[] parameters) {
        if (TranslationBase.Instance != null) {
            base.text = string.Format(TranslationBase.Instance.GetTranslationFor(key), parameters);
        }
        else {
            // Without a translator the bare key is shown and the parameters are ignored.
            base.text = key;
        }
    }

    void Update() {
    }
}
