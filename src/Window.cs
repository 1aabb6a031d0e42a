/*
 * Turns a window into a hazard once BuildingGenerator adds this component at runtime. The window
 * moves back 0.5 in z and shows two cracked sprites for 0.25 s each, flagged by isMoving. It then
 * returns to depth, shows the broken sprite after 0.1 s, plays the shatter sound and gains a small
 * box collider. Touching an object tagged Player ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Window : MonoBehaviour
{
    AudioManager aManager;

    public bool isMoving;
    SpriteRenderer rend;
    private float amplitude = 0.05f;
    private float frequency = 2f;

    private void Awake()
    {
        aManager = FindObjectOfType<AudioManager>();
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        rend = GetComponent<SpriteRenderer>();
        transform.localPosition -= new Vector3(0f, 0f, 0.5f);

        isMoving = true;

        rend.sprite = FindObjectOfType<BuildingGenerator>().windowCracked1;

        yield return new WaitForSeconds(0.25f);

        rend.sprite = FindObjectOfType<BuildingGenerator>().windowCracked2;

        yield return new WaitForSeconds(0.25f);

        transform.localPosition += new Vector3(0f, 0f, 0.5f);

        isMoving = false;

        yield return new WaitForSeconds(0.1f);

        rend.sprite = FindObjectOfType<BuildingGenerator>().windowBroken;

        aManager.PlaySound(aManager.windowShatter);

        BoxCollider bCol = gameObject.AddComponent<BoxCollider>();
        bCol.size = new Vector3(0.25f, 0.25f, 1f);
        // The collider is 0.25 units square and sits 0.25 below the window's center.
        bCol.center -= new Vector3(0f, 0.25f, 0f);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            GameController.Instance.GameOver();
        }
    }
}
