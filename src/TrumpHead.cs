/*
 * Runs the game over screen. Start reads the saved current and best scores and picks a quote by
 * score band. Timers rock the head between ±20°, cycle the face sprites every 1.5 s, and pulse the
 * try-again prompt, while Update eases everything toward its targets. Leaving the screen goes to
 * the Ad scene, and AdManager continues to MainMenu from there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class TrumpHead : MonoBehaviour
{
    public Text currentScore;
    public Text bestScore;
    public Text trumpQuote;

    public Sprite[] trumpFaces;
    public int trumpFaceID;
    public Image trumpFace;

    public Vector3 targetRotation;

    public Vector3 tapToTryAgainTargetScale;
    public Color tapToTryAgainTargetColor;
    public Color tryAgainOutlineTargetColor;

    public Text tapToTryAgain;
    public Outline tryAgainOutline;

    public string[] trumpQuotes;
    

    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("ChangeTargetRotation", 0f, 1f);
        InvokeRepeating("ChooseRandomFace", 1f, 1.5f);
        StartCoroutine(TryAgainAnimation());

        // Written by GameController on every row and at game over. It is 0 if nothing was saved.
        int score = PlayerPrefs.GetInt("CURRENTSCORE");

        currentScore.text = "SCORE - " + score;
        bestScore.text = "BEST - " + PlayerPrefs.GetInt("BESTSCORE");

        // The checks run in ascending order, and each later one overwrites the earlier result. A
        // score of 450 ends on quote 3. Scores above 1000 need ten quotes.
        if (score <= 200)
        {
            trumpQuote.text = trumpQuotes[0];
        }
        if (score > 200)
        {
            trumpQuote.text = trumpQuotes[1];
        }
        if (score > 300)
        {
            trumpQuote.text = trumpQuotes[2];
        }
        if (score > 400)
        {
            trumpQuote.text = trumpQuotes[3];
        }
        if (score > 500)
        {
            trumpQuote.text = trumpQuotes[4];
        }
        if (score > 600)
        {
            trumpQuote.text = trumpQuotes[5];
        }
        if (score > 700)
        {
            trumpQuote.text = trumpQuotes[6];
        }
        if (score > 800)
        {
            trumpQuote.text = trumpQuotes[7];
        }
        if (score > 900)
        {
            trumpQuote.text = trumpQuotes[8];
        }
        if (score > 1000)
        {
            trumpQuote.text = trumpQuotes[9];
        }
    }

    private void TapToTryAgainAnimation()
    {
        // All three values ease toward the targets that TryAgainAnimation sets, at 3 × deltaTime
        // per frame.
        tapToTryAgain.transform.localScale = Vector3.Lerp(tapToTryAgain.transform.localScale, tapToTryAgainTargetScale, Time.deltaTime * 3f);
        tapToTryAgain.color = Color.Lerp(tapToTryAgain.color, tapToTryAgainTargetColor, Time.deltaTime * 3f);
        tryAgainOutline.effectColor = Color.Lerp(tryAgainOutline.effectColor, tryAgainOutlineTargetColor, Time.deltaTime * 3f);
    }

    private IEnumerator TryAgainAnimation()
    {
        // Each pass sets the hide targets, waits 1 s, then sets the show targets. After five
        // passes the show targets hold for 5 s, and then a new coroutine starts the cycle again.
        for (int i = 0; i < 5; i++)
        {
            tapToTryAgainTargetColor = Color.clear;
            tapToTryAgainTargetScale = Vector3.zero;
            tryAgainOutlineTargetColor = Color.clear;

            yield return new WaitForSeconds(1f);

            tapToTryAgainTargetColor = Color.yellow;
            tryAgainOutlineTargetColor = Color.black;
            tapToTryAgainTargetScale = Vector3.one;
        }

        yield return new WaitForSeconds(5f);
        StartCoroutine(TryAgainAnimation());
    }

    private void ChooseRandomFace()
    {
        // The index wraps to 0 after the last face.
        if (trumpFaceID >= trumpFaces.Length)
            trumpFaceID = 0;

        trumpFace.sprite = trumpFaces[trumpFaceID];

        trumpFaceID++;
    }

    // Update is called once per frame
    void Update()
    {
        // The Lerp factor is deltaTime, so the head only partly reaches ±20° before the target
        // flips each second.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(targetRotation), Time.deltaTime);

        TapToTryAgainAnimation();
    }

    void ChangeTargetRotation()
    {
        // The z target flips between 20 and -20, and it starts at 0, so the first call gives 20.
        targetRotation.z = (targetRotation.z == 20f) ? -20 : 20;
    }

    public void LoadMainMenu()
    {
        SceneManager.LoadScene("Ad");
    }
}
