/*
 * Plays one music clip per scene through a shared AudioSource and plays one-shot effects on the
 * same source. Start chooses the clip by build index, and OnLevelWasLoaded calls Start again on
 * each scene load. FadeIn and FadeOut only move the target volume, and Update eases the real
 * volume toward it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    public AudioSource aSource;
    public AudioClip titleScreen;
    public AudioClip mainTheme;
    public AudioClip gameOver;
    public AudioClip button;
    public AudioClip achievement;
    public AudioClip death;
    public AudioClip move;
    public AudioClip windowShatter;

    private float targetVolume;
    private float maxVolume = 0.75f;

    // Start is called before the first frame update
    void Start()
    {
        aSource.enabled = true;
        aSource.Stop();

        // Only build indices 0, 1 and 2 change the clip; any other scene keeps the previous clip.
        if (SceneManager.GetActiveScene().buildIndex == 0)
            aSource.clip = titleScreen;
        if (SceneManager.GetActiveScene().buildIndex == 1)
            aSource.clip = mainTheme;
        if (SceneManager.GetActiveScene().buildIndex == 2)
            aSource.clip = gameOver;

        // Music always starts silent and fades up to maxVolume through Update.
        aSource.volume = 0f;

        targetVolume = maxVolume;

        aSource.Play();
    }

    private void OnLevelWasLoaded()
    {
        Start();
    }

    public void PlaySound(AudioClip clip)
    {
        aSource.PlayOneShot(clip, 0.75f);
    }

    public void PlaySound(AudioClip clip, float volume)
    {
        aSource.PlayOneShot(clip, volume);
    }

    public void FadeOut()
    {
        targetVolume = 0f;
    }

    public void FadeIn()
    {
        targetVolume = maxVolume;
    }

    private void Update()
    {
        // Each frame closes a share of the gap equal to deltaTime times 3. At 60 fps that is about
        // 5%, so a fade mostly settles within about a second.
        aSource.volume = Mathf.Lerp(aSource.volume, targetVolume, Time.deltaTime * 3f);
    }
}
