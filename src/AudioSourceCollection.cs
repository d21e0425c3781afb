/*
 * Collects the AudioSources on this object and its children the first time Sources is read, then
 * keeps that array; sources added later are not included.
 */
using UnityEngine;

public class AudioSourceCollection : MonoBehaviour
{
    private AudioSource[] sources;
    public AudioSource[] Sources
    {
        get
        {
            if (sources == null)
                loadRefs();
            return sources;
        }
    }

    private void loadRefs()
    {
        sources = GetComponentsInChildren<AudioSource>();
    }
}
