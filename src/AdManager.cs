/*
 * Keeps one persistent AdManager that rotates ad requests across the IAdProvider components on its
 * children. A shared index marks the current provider. The availability checks move it forward to
 * the first ready provider, and each show call uses that provider, then moves the index on by one,
 * so callers should check availability before showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager Instance;
    public List<IAdProvider> Providers;

    private int m_localProviderID = 0;

    /// <summary>
    /// On awake;
    /// </summary>
    private void Awake()
    {
        // The first instance survives scene loads; any later copy destroys its own GameObject.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Start called before first frame. <c>MonoBehaviour</c>
    /// </summary>
    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Init ad manager.
    /// </summary>
    private void Initialize()
    {
        // Providers is filled here, in Start, and every method below indexes it. With no
        // providers, the modulo by Count throws.
        Providers = GetComponentsInChildren<IAdProvider>().ToList();
        foreach (var adProvider in Providers)
        {
            adProvider.Initialize();
        }
    }

    public bool IsAdAvailable()
    {
        // lastProviderID is the index just before the current one, wrapping around. For example,
        // with 3 providers and index 0, lastProviderID is 2, so the loop tries every provider at
        // most once.
        var lastProviderID = (m_localProviderID - 1 + Providers.Count) % Providers.Count;
        // If no provider is ready, the loop stops on lastProviderID and the method returns that
        // provider's false result.
        while (!Providers[m_localProviderID].IsAdAvailable() && lastProviderID != m_localProviderID)
        {
            Debug.Log("Provider id: " + m_localProviderID + " : " + lastProviderID);
            m_localProviderID = ((m_localProviderID + 1) % Providers.Count);
        }

        Debug.Log(m_localProviderID + " : " + Providers[m_localProviderID].IsAdAvailable());
        return Providers[m_localProviderID].IsAdAvailable();
    }
    
    public void ShowRewardedVideo(Action onAdSuccessFullyComplete, Action onAdFailOrSkipped, string placementName = null)
    {
        Providers[m_localProviderID].ShowRewardedVideo(onAdSuccessFullyComplete, onAdFailOrSkipped, placementName);
        // The index moves on whether or not the ad was shown, so the next request starts from the
        // following provider.
        m_localProviderID = (m_localProviderID + 1) % Providers.Count;
        Debug.Log("Provider id: " + m_localProviderID);
    }

    public void ShowInterstitial(Action onAdSuccessFullyComplete)
    {
        Providers[m_localProviderID].ShowInterstitial(onAdSuccessFullyComplete);
        m_localProviderID = (m_localProviderID + 1) % Providers.Count;
        Debug.Log("Provider id: " + m_localProviderID);
    }

    public bool IsInterstitialReady()
    {
        // This uses the same wrap-around search as IsAdAvailable, but checks interstitial
        // readiness.
        var lastProviderID = (m_localProviderID - 1 + Providers.Count) % Providers.Count;
        while (!Providers[m_localProviderID].IsInterstitialReady() && lastProviderID != m_localProviderID)
        {
            m_localProviderID = ((m_localProviderID + 1) % Providers.Count);
            Debug.Log("Provider id: " + m_localProviderID + " : " + lastProviderID);
        }

        return Providers[m_localProviderID].IsInterstitialReady();
    }
}
