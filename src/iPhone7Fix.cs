/*
 * Keeps one instance alive across scene loads, and any later copy destroys its own GameObject
 * during Awake.
 */
using UnityEngine;

public class iPhone7Fix : MonoBehaviour
{
    public static iPhone7Fix Instance;

    public int timesSceneShown = 0;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
