/*
 * Initializes Unity Ads with the ID for the current platform, waits for an ad to be ready, shows
 * it, and loads MainMenu when the ad reports any result. Start checks readiness every 0.1 s and
 * loads MainMenu once 3 s have passed without a ready ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    public string iOS_ID;

    public string GooglePlay_ID;

    public string gameID;

    void Awake()
    {
        // Every platform other than Android, including the editor, gets the iOS ID.
        gameID = (Application.platform == RuntimePlatform.Android) ? GooglePlay_ID : iOS_ID;
        Advertisement.Initialize(gameID, true);
    }

    IEnumerator Start()
    {
        float secondsWaited = 0;
        while (!Advertisement.IsReady())
        {
            yield return new WaitForSeconds(0.1f);
            secondsWaited += 0.1f;
            if (secondsWaited >= 3f)
                SceneManager.LoadScene("MainMenu");
        }
        ShowAd();
    }

    public void ShowAd(string zone = "")
    {
        // An empty zone becomes null, so IsReady and Show use the default placement.
        if (string.Equals(zone, string.Empty))
            zone = null;

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackHandler;

        if (Advertisement.IsReady(zone))
            Advertisement.Show(zone, options);
    }

    /// <summary>
    /// The result is ignored, so finished, skipped and failed ads all lead back to the menu.
    /// </summary>
    void AdCallbackHandler(ShowResult result)
    {
        SceneManager.LoadScene("MainMenu");
    }

    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        yield return null;

        while (Advertisement.isShowing)
            yield return null;

        Time.timeScale = currentTimeScale;
    }
}
