/*
 * Runs the UI flying object that drifts right across the camera. Start takes its sprite, scale and
 * sound from BuildingGenerator.flyingObjects, choosing the entry by score band. BuildingGenerator
 * calls Start again on every respawn, so CancelInvoke first clears any sound loop still pending.
 * The sound plays 3 s after Start and repeats only while the object stays near the left edge of
 * the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyingObject : MonoBehaviour
{
    AudioManager aManager;
    BuildingGenerator buildingGen;

    public Sprite[] flyingObjectSprites;
    public Image m_Image;

    public int flyingObjectID;

    void Awake()
    {
        aManager = FindObjectOfType<AudioManager>();
        buildingGen = FindObjectOfType<BuildingGenerator>();
    }

    // Start is called before the first frame update
    public void Start()
    {
        CancelInvoke("PlayFlyingObjectSound");

        Sprite spriteDisplay = null;

        int score = GameController.Instance.currentScore;

        // [100..199] ... [200..299] ... [300..399] ... 400 +
        if (score < 100)
        {
            spriteDisplay = BuildingGenerator.Instance.flyingObjects[0].sprite;

            m_Image.transform.localScale = BuildingGenerator.Instance.flyingObjects[0].scale;
            flyingObjectID = 0;
        }
        else if (score >= 100 && score < 200)
        {
            spriteDisplay = BuildingGenerator.Instance.flyingObjects[1].sprite;
            m_Image.transform.localScale = BuildingGenerator.Instance.flyingObjects[1].scale;
            flyingObjectID = 1;
        }
        else if (score >= 200 && score < 300)
        {
            spriteDisplay = BuildingGenerator.Instance.flyingObjects[2].sprite;
            m_Image.transform.localScale = BuildingGenerator.Instance.flyingObjects[2].scale;
            flyingObjectID = 2;
        }
        else if (score >= 300 && score < 400)
        {
            spriteDisplay = BuildingGenerator.Instance.flyingObjects[3].sprite;
            m_Image.transform.localScale = BuildingGenerator.Instance.flyingObjects[3].scale;
            flyingObjectID = 3;
        }
        else
        {
            spriteDisplay = BuildingGenerator.Instance.flyingObjects[4].sprite;
            m_Image.transform.localScale = BuildingGenerator.Instance.flyingObjects[4].scale;
            flyingObjectID = 4;
        }

        m_Image.sprite = spriteDisplay;

        Invoke("PlayFlyingObjectSound", 3f);
    }

    private void PlayFlyingObjectSound()
    {
        aManager.PlaySound(buildingGen.flyingObjects[flyingObjectID].sound, 1f);

        // A viewport x of 0.03 or less means the object is still at or left of the screen's left
        // edge. After it passes that point, no further sound is scheduled.
        if (Camera.main.WorldToViewportPoint(transform.position).x <= 0.03f)
            Invoke("PlayFlyingObjectSound", buildingGen.flyingObjects[flyingObjectID].timeBetweenClips);
    }

    void Update()
    {
        // The object moves 2.1 units per second along its parent's x axis, and that parent is the
        // camera after a spawn.
        transform.localPosition += Vector3.right * Time.deltaTime * 2.1f;
    }
}
