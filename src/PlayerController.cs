/*
 * Moves the player upward at a speed that rises slowly once the game starts. A swipe moves the
 * player one column (2 units) left or right. Update also triggers wall growth: when the player is
 * 3 or more units away vertically from the first grandchild of this object, BuildingGenerator
 * appends a row and drops the oldest one. The walk animation speeds up as the climb speeds up.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    AudioManager aManager;

    private BuildingGenerator buildingGen;
    public Transform player;

    public float playerSpeed = 0;
    private Vector3 targetPosition;
    private float distanceFromCachedPosition;

    bool swiping;
    Vector2 lastPosition;

    public Vector3 backgroundStartPosition;

    public Sprite[] playerAnimSprites;
    public int playerAnimID;
    public Image playerImage;

    private void Awake()
    {
        Instance = this;
        buildingGen = FindObjectOfType<BuildingGenerator>();
        aManager = FindObjectOfType<AudioManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        targetPosition = player.position;

        Invoke("SwitchSprite", 3f);
    }

    // Update is called once per frame
    void Update()
    {
        CheckSwipe();
        MovePlayer();

        float distanceFromLastGenerated = Mathf.Abs(player.position.y - transform.GetChild(0).GetChild(0).position.y);

        if (distanceFromLastGenerated >= 3f)
        {
            buildingGen.GenerateRow();
            buildingGen.DestroyRow();
        }

        // Speed grows by 1/50 per second, so from 0 it reaches the cap of 5 after 250 s.
        if (playerSpeed < 5f)
            playerSpeed += Time.deltaTime / 50f;
    }

    private void MovePlayer()
    {
        if (!GameController.Instance.gameStarted)
            return;

        // The target climbs at playerSpeed, and the player eases toward it at 6 × deltaTime per
        // frame.
        targetPosition += Vector3.up * Time.deltaTime * playerSpeed;
        player.position = Vector3.Lerp(player.position, targetPosition, Time.deltaTime * 6f);
    }

    private void SwitchSprite()
    {
        if (playerAnimID >= playerAnimSprites.Length)
            playerAnimID = 0;

        playerImage.sprite = playerAnimSprites[playerAnimID];

        playerAnimID++;

        // Frame time is 1/playerSpeed, so at speed 2 the sprite changes every 0.5 s.
        Invoke("SwitchSprite", 1f / playerSpeed);
    }

    public void MoveLeft()
    {
        // A move is refused while the player is more than 0.75 from the target, so one step must
        // mostly finish first. A target x of 3 can still step to 1, and after that further left
        // moves are refused.
        if (targetPosition.x < 3f || Mathf.Abs(player.position.x - targetPosition.x) > 0.75f)
            return;

        targetPosition += Vector3.left * 2f;

        aManager.PlaySound(aManager.move);
    }

    public void MoveRight()
    {
        if (targetPosition.x > 7f || Mathf.Abs(player.position.x - targetPosition.x) > 0.75f)
            return;

        targetPosition += Vector3.right * 2f;

        aManager.PlaySound(aManager.move);
    }

    private void CheckSwipe()
    {
        if (Input.touchCount == 0)
            return;

        // The first moving frame only records the start point. Later moving frames compare against
        // that same point, so a horizontal swipe keeps requesting moves that the 0.75 guard
        // limits. A still touch resets the swipe.
        if (Input.GetTouch(0).deltaPosition.sqrMagnitude != 0)
        {
            if (!swiping)
            {
                swiping = true;
                lastPosition = Input.GetTouch(0).position;
                return;
            }

            Vector2 delta = Input.GetTouch(0).position - lastPosition;

            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                if (delta.x < 0)
                {
                    MoveLeft();
                }
                else
                {
                    MoveRight();
                }
            }
        }
        else
        {
            swiping = false;
        }
    }
}
