/*
 * Gives the sibling AudioSource the categories under which SFX registers it at Start.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class TaggedAudioSource : MonoBehaviour
{
    [Tooltip("Category tags for the AudioSource.")]
    [SerializeField] private SFXCategory[] categoryTags;
    public SFXCategory[] CategoryTags => categoryTags;
}
