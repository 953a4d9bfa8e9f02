using System.Collections.Generic;
using UnityEngine;

/**
 * This class is the main entry point to this SDK plugin.
 * It contains methods to get an instance of BaseTenjin and so you can then call
 *  methods to send events or enable some plugin options.
 *
 * You can initialise the Tenjin SDK with or without a shared secret.
 *  See getInstance(...) methods for details.
 *
 * However, if you need to override some native Android functionality, you will need
 *  to get an instance of the AndroidTenjin.cs class like this:
 *
 * AndroidTenjin tenjin = (AndroidTenjin) Tenjin.getInstance(appId);
 *
 * You can then make additional method calls to the native Tenjin SDK plugin. These
 *  methods are available to be called if we need to provide support to any given
 *  Android feature.
*/
public static class Tenjin
{
    /**
     * Owing to the way that the Android SDK works, it has a BroadcastReceiver instance running
     *  for ENTIRE lifecycle of the app. So we need to keep this reference to the lifecycle MonoDevelop
     *  wrapper established in the constructor to ensure we don't get multiple copies even if the
     *  device is rotated. Then call destroy() when we need to.
    */
    static Dictionary<string, BaseTenjin> _instances = new Dictionary<string, BaseTenjin>();

    /// <summary>
    /// Receives deferred deep link data as key/value strings.
    /// </summary>
    public delegate void DeferredDeeplinkDelegate(Dictionary<string, string> deferredLinkData);

    /**
     * Gets an instance of BaseTenjin via the static createTenjin method.
     * This will instantiate a GameObject on which the plugin instance is attached.
     *
     * Call this method when there are no dynamic html links that need to contain probabilistic attribution.
     * Probabilistic attribution - using IP Address to attribute users for iOS.
     *
     * @param apiKey
    */
    public static BaseTenjin getInstance(string apiKey)
    {
        // The key here is the apiKey alone. A call with a shared secret uses "apiKey.secret", so
        // the same key with and without a secret creates two separate objects.
        if (!_instances.ContainsKey(apiKey))
        {
            _instances.Add(apiKey, createTenjin(apiKey, null));
        }
        return _instances[apiKey];
    }

    /**
     * Gets an instance of BaseTenjin via the static createTenjin method.
     * This will instantiate a GameObject on which the plugin instance is attached.
     *
     * Call this method when dynamic links are being used; you must have set your sharedSecret from
     *  the dashboard.
     *
     * @param apiKey
     * @param sharedSecret
    */
    public static BaseTenjin getInstance(string apiKey, string sharedSecret)
    {
        // Each apiKey/secret pair is cached once, and repeat calls return the same instance.
        string id = apiKey + "." + sharedSecret;
        if (!_instances.ContainsKey(id))
        {
            _instances.Add(id, createTenjin(apiKey, sharedSecret));
        }
        return _instances[id];
    }

    /// <summary>
    /// Creates one hidden GameObject per cache entry. It is neither saved nor destroyed by scene
    /// loads, so its lifecycle and deep link handling outlive every scene.
    /// </summary>
    static BaseTenjin createTenjin(string apiKey, string sharedSecret)
    {
        //We need to keep this object around forever as it may field lifecycle events or deeplink events
        GameObject go = new GameObject("Tenjin");
        //this object shouldn't even been seen inside unity except when debugging, and even then, it's confusing
        go.hideFlags = HideFlags.HideAndDontSave;
        GameObject.DontDestroyOnLoad(go);

        // The Android implementation is attached on every platform.
        BaseTenjin instance = go.AddComponent<AndroidTenjin>();

        // Only a null secret selects the one-argument Init.
        if (sharedSecret != null)
        {
            instance.Init(apiKey, sharedSecret);
        }
        else
        {
            instance.Init(apiKey);
        }

        return instance;
    }
}
