/*
 * Keeps one background music object alive across scene loads. A new source whose clip matches the
 * active one destroys itself. A source with a different clip stops and destroys the previous
 * source, takes over, and plays only if enableMusic is set.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BGM : MonoBehaviour
{
    static BGM activeBGMSource;
    AudioSource audioSource;
    [SerializeField] private bool enableMusic;
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        if (activeBGMSource && activeBGMSource.audioSource.clip == audioSource.clip)
        {
            Destroy(gameObject);
            return;
        }

        if (activeBGMSource)
        {
            activeBGMSource.startFadeOut();
        }

        activeBGMSource = this;
        if(enableMusic)
            audioSource.Play();
        DontDestroyOnLoad(gameObject);
    }

    void startFadeOut()
    {
        audioSource.Stop();
        Destroy(gameObject);
    }
}
