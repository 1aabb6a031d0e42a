/*
 * Runs the main menu. It sways the background, can wipe PlayerPrefs, and loads scenes from buttons
 * after a click sound and a one-second music fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    AudioManager aManager;

    public Image backgroundBuildings;
    private Vector3 backgroundStartPosition;

    public bool clearPlayerPrefs;

    private void Awake()
    {
        aManager = FindObjectOfType<AudioManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (clearPlayerPrefs)
        {
            PlayerPrefs.DeleteAll();
        }

        backgroundStartPosition = backgroundBuildings.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        MoveBackground();
    }

    void MoveBackground()
    {
        // The background swings ±125 units, and one full swing takes about 31.4 s (2π / 0.2).
        backgroundBuildings.transform.position = backgroundStartPosition + new Vector3(Mathf.Sin(Time.time * 0.2f) * 125, 0f, 0);
    }

    IEnumerator DoLoadScene(string sceneName)
    {
        aManager.PlaySound(aManager.button);

        aManager.FadeOut();
        // The one-second wait gives AudioManager's Update time to fade the music down before the
        // scene changes.
        yield return new WaitForSeconds(1f);

        SceneManager.LoadScene(sceneName);
    }

    public void LoadScene(string sceneName)
    {
        StartCoroutine(DoLoadScene(sceneName));
    }

    public void GoToPrivacyPolicy()
    {
        Application.OpenURL("https://studio.example/privacy/privacy_policy.html");
    }
}
