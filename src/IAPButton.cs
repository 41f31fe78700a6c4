/*
 * Keeps a store button hidden at zero scale until the shared Purchaser reports ready. It then pops
 * the button in with a tween and fills in the product's price. Every frame it also destroys the
 * button for the starter-pack product once all four of the listed skins are owned. A click hands
 * the button's UnityEvent to the purchaser and starts a purchase unless one is already running.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class IAPButton : MonoBehaviour
{
    public GameObject Root;
    public string ProductID;
    public Text PriceLabel;
    public UnityEvent PurchaseCallback;

    private bool m_initialised;

    private void Start()
    {
        Root.transform.localScale = Vector3.zero;
    }

    public void Update()
    {
        if(ProductID == "com.pelnerix.nindash.starterpack")
            if(SaveManager.HasSkin("Skin111") && SaveManager.HasSkin("Skin002") && SaveManager.HasSkin("Skin103") && SaveManager.HasSkin("Skin108"))
        {
                Destroy(Root);
        }
        
        if (Purchaser.instance == null)
        {
            return;
        }

        if (!m_initialised && Purchaser.instance.IsReady())
        {
            m_initialised = true;
            Keyframe[] keys = new Keyframe[3];
            keys[0] = new Keyframe(0, 0);
            keys[1] = new Keyframe(0.8f, 1.2f);
            keys[2] = new Keyframe(1, 1);

            TweenScale.AddTween(Root, Vector3.one * 0.5f, Vector3.one, 0.2f);
            PriceLabel.text = Purchaser.instance.GetPricefor(ProductID);
        }
    }




    //*************************
    // BUTTON CALLBACKS 
    //*************************

    public void OnCLic()
    {
        // The event is assigned before buying, so the purchaser's completion action is this
        // button's event; a later click on another button overwrites it.
        Purchaser.instance.OnPurchaseCompleteAction = PurchaseCallback;
        TweenScale.AddTween(Root, 0.85f * Vector3.one, Vector3.one, 0.15f);
        if (!Purchaser.instance.IsBuying)
        {
            Purchaser.instance.BuyProductID(ProductID);
        }
    }
}
