/*
 * Builds the climbable wall as stacked row objects under this transform. Each row has an empty
 * marker at both ends and window prefabs between them, and every fifth row is gold.
 * PlayerController calls GenerateRow and then DestroyRow, so the wall grows upward while the
 * oldest row is dropped. PlaceWindow calls itself again after a delay that shrinks each time. Each
 * call adds a Window component to one window in the second-newest row, chosen near the player or
 * at random. The single flying object is repositioned every 8 s.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BuildingGenerator : MonoBehaviour
{
    public static BuildingGenerator Instance;
    public GameObject windowEdge;
    public GameObject windowBlack;
    public GameObject windowGold;

    public int buildingWidth;
    public int buildingHeight;

    private int height;
    private int rowsSinceGold = 0;

    public Sprite windowCracked1;
    public Sprite windowCracked2;
    public Sprite windowBroken;

    [System.Serializable]
    public class flyingObject
    {
        public Sprite sprite;
        public Vector3 scale;
        public AudioClip sound;
        public float timeBetweenClips;
    }

    public flyingObject[] flyingObjects;
    public GameObject flyingObj;

    public float openWindowDelay = 3f;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
        for (int i = 0; i < buildingHeight; i++)
        {
            GenerateRow();
        }

        PlaceWindow();

        InvokeRepeating("SpawnFlyingObject", 3f, 8f);
    }

    public void GenerateRow()
    {
        GameObject rowParent = new GameObject("Row " + height);

        rowParent.transform.SetParent(transform);

        // The counter reaches 5 on rows 5, 10, 15, ..., so every fifth row uses the gold prefab and
        // gets the GOLD tag.
        bool goldRow = rowsSinceGold > 4;
        // After the reset and the increment below, the counter is 1, so four plain rows follow
        // before the next gold row.
        if (rowsSinceGold > 4)
            rowsSinceGold = 0;

        for (int i = 0; i < buildingWidth; i++)
        {
            GameObject window;

            // The end columns get empty objects with no prefab. Their x is 0.5 on the left and 2i
            // - 0.5 on the right, so a width of 6 puts them at 0.5 and 9.5, with windows at 2, 4,
            // 6 and 8.
            if (i == 0 || i == buildingWidth - 1)
            {
                window = new GameObject("TEST");

                window.transform.position = new Vector3((i == 0) ? i + 0.5f : i * 2 - 0.5f, height, 0);
            }
            else
            {
                GameObject windowPrefab = windowBlack;

                if (goldRow)
                    windowPrefab = windowGold;

                window = Instantiate(windowPrefab, new Vector3(i * 2, height, 0), Quaternion.identity);

                if (goldRow)
                {
                    window.tag = "GOLD";
                }
            }

            window.name = "Window " + (i + 1);

            window.transform.SetParent(rowParent.transform);
        }

        height++;
        rowsSinceGold++;

        // Rows built in Start before the countdown ends add no score.
        if (GameController.Instance.gameStarted)
            GameController.Instance.IncrementScore();
    }
   
    public void DestroyRow()
    {
        if (!GameController.Instance.gameStarted)
            return;

        // The oldest row is child 0. Destroy is deferred, so the row still counts as a child until
        // the end of the frame.
        Destroy(transform.GetChild(0).gameObject);
    }

    private void PlaceWindow()
    {
        int index;

        // Range(0,10) gives values 0 to 9, so there is a 70% chance of the column closest to the
        // player. Otherwise Range(1,5) picks one of the inner columns 1 to 4, because the upper
        // bound is exclusive.
        if (Random.Range(0, 10) < 7)
        {
            index = GetClosestWindow().GetSiblingIndex();
        }
        else
        {
            index = Random.Range(1, 5);
        }

        // A column outside the allowed set is shifted one step left or right at random, and the
        // new column is not checked again.
        if (!CanPlaceWindow(index))
        {
            int direction = Random.Range(0, 2);

            index += direction == 1 ? 1 : -1;
        }

        // childCount - 2 is the second-newest row. Gold windows never receive a Window component.
        if (transform.GetChild(transform.childCount - 2).GetChild(index).tag != "GOLD")
            transform.GetChild(transform.childCount - 2).GetChild(index).gameObject.AddComponent<Window>();

        // Starting from 3, the delay drops by 0.08 per placement until it is at most 0.55. This
        // takes 31 placements and ends near 0.52.
        if (openWindowDelay > 0.55f)
        {
            openWindowDelay -= 0.08f;
        }

        Invoke("PlaceWindow", openWindowDelay);
    }

    private Transform GetClosestWindow()
    {
        Vector3 playerPos = FindObjectOfType<PlayerController>().player.position;
        float closestDistance = Mathf.Infinity;

        Transform closestGo = null;

        // The seven oldest rows are skipped, and j skips each row's two end markers.
        for (int i = 7; i < transform.childCount; i++)
        {
            for (int j = 1; j < transform.GetChild(i).childCount - 1; j++)
            {
                if (Vector3.Distance(transform.GetChild(i).GetChild(j).position, playerPos) < closestDistance)
                {
                    closestGo = transform.GetChild(i).GetChild(j);
                    closestDistance = Vector3.Distance(transform.GetChild(i).GetChild(j).position, playerPos);
                }
            }
        }

        return closestGo;
    }

    public void SpawnFlyingObject()
    {
        // The object is moved 5 units left of the world origin and 3 above the player, then
        // parented to the camera. Its Start is called again so its sprite and sound follow the
        // current score.
        flyingObj.transform.position = new Vector3(-5f, PlayerController.Instance.player.position.y + 3f, -1f);
        flyingObj.transform.SetParent(Camera.main.transform);

        flyingObj.GetComponent<FlyingObject>().Start();

        
    }

    /// <summary>
    /// Scans every row for runs of columns without a Window, from a start column up to the first
    /// one that has a Window. The row holding the closest window starts one column left of it, and
    /// every other row starts at column 1. The indices from all rows go into one list, so a column
    /// is allowed if any row's run contains it.
    /// </summary>
    private bool CanPlaceWindow(int columnIndex)
    {
        Transform closestWindow = GetClosestWindow();

        List<int> closedWindowIndexes = new List<int>();

        bool foundRow = false;

        for (int i = 0; i < transform.childCount; i++)
        {
            for (int j = 1; j < transform.GetChild(i).childCount - 1; j++)
            {
                if (transform.GetChild(i).GetChild(j) == closestWindow)
                {
                    foundRow = true;
                    break;
                }
            }

            int index = 1;

            if (foundRow)
            {
                index = closestWindow.GetSiblingIndex() - 1;
                foundRow = false;
            }
                
            for (int j = index; j < transform.GetChild(i).childCount - 1; j++)
            {
                if (!transform.GetChild(i).GetChild(j).GetComponent<Window>())
                {
                    closedWindowIndexes.Add(j);
                }
                else
                {
                    break;
                }
            }
        }

        return closedWindowIndexes.Contains(columnIndex);
    }
}
