/*
 * Runs the round. A READY and GO countdown ends by setting gameStarted, which the other scripts
 * check before moving, scoring or destroying rows. The score is saved to PlayerPrefs on every
 * increment so the GameOver scene can read it. Pausing sets the time scale and toggles a panel and
 * the replay button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    AudioManager aManager;
    public int currentScore = 0;
    public bool gameStarted = false;
    public Text currentDisplay;
    public Text bestDisplay;

    public static GameController Instance;

    public Image pausePanel;
    public GameObject replayButton;
    public GameObject pauseButton;

    public bool isPaused = false;

    public Text readySetGoText;
    public Outline readySetGoOutline;
    public AudioClip readySetGoSound;

    private void Awake()
    {
        Instance = this;
        aManager = FindObjectOfType<AudioManager>();
    }

    private IEnumerator Start()
    {
        readySetGoText.text = "READY";

        yield return new WaitForSeconds(2f);

        readySetGoText.text = "GO!";

        int flashes = 0;

        // Six flashes of 0.2 s each make 1.2 s, with the sound played twice per flash.
        while (flashes < 6)
        {
            readySetGoText.color = Color.clear;
            readySetGoOutline.effectColor = Color.clear;
            aManager.PlaySound(readySetGoSound);

            yield return new WaitForSeconds(0.1f);

            readySetGoText.color = Color.white;
            readySetGoOutline.effectColor = Color.black;

            yield return new WaitForSeconds(0.1f);

            aManager.PlaySound(readySetGoSound);

            flashes++;
        }

        Destroy(readySetGoText.gameObject);

        pauseButton.SetActive(true);

        gameStarted = true;

        // GetInt returns 0 when no best score has been saved yet.
        bestDisplay.text = PlayerPrefs.GetInt("BESTSCORE").ToString();
    }

    public void IncrementScore()
    {
        currentScore++;

        currentDisplay.text = currentScore.ToString();

        PlayerPrefs.SetInt("CURRENTSCORE", currentScore);

        if (currentScore > PlayerPrefs.GetInt("BESTSCORE"))
        {
            PlayerPrefs.SetInt("BESTSCORE", currentScore);
            bestDisplay.text = currentScore.ToString();
        }

        // Colors are checked only at multiples of 100: 100 green, 200 yellow, 300 orange, 400
        // light red, and 500 or more magenta.
        if (currentScore % 100 == 0)
        {
            aManager.PlaySound(aManager.achievement);

            if (currentScore == 100)
            {
                currentDisplay.color = Color.green;
            }
            if (currentScore == 200)
            {
                currentDisplay.color = Color.yellow;
            }
            if (currentScore == 300)
            {
                currentDisplay.color = new Color(1f, 0.64f, 0f);
            }
            if (currentScore == 400)
            {
                currentDisplay.color = new Color(1f, 0.3f, 0.3f);
            }
            if (currentScore > 400)
            {
                currentDisplay.color = Color.magenta;
            }
        }
    }

    public void PauseGame()
    {
        if (!gameStarted)
            return;

        isPaused = !isPaused;

        if (isPaused)
        {
            aManager.aSource.Pause();
        }
        else
        {
            aManager.aSource.UnPause();
        }

        // A time scale of 0 stops deltaTime-driven movement and WaitForSeconds timers until the
        // game is unpaused.
        Time.timeScale = isPaused ? 0 : 1;

        pausePanel.color = new Color(0f, 0f, 0f, (isPaused ? 0.75f : 0f));

        pausePanel.GetComponent<CanvasGroup>().interactable = isPaused;
        pausePanel.GetComponent<CanvasGroup>().blocksRaycasts = isPaused;

        replayButton.SetActive(isPaused);
    }

    public void Replay()
    {
        // The replay button is only active while paused, so this toggle unpauses. That sets the
        // time scale back to 1, which would otherwise persist into the reloaded scene.
        PauseGame();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void GameOver()
    {
        PlayerPrefs.SetInt("CURRENTSCORE", currentScore);
        // Save writes the score to storage before the scene changes.
        PlayerPrefs.Save();

        SceneManager.LoadScene("GameOver");
    }
}
