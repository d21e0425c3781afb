/*
 * Applies these categories to every enabled AudioSource that the sibling AudioSourceCollection
 * finds, for SFX registration.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSourceCollection))]
public class TaggedSFXCollection : MonoBehaviour
{
    [Tooltip("Category tags for all AudioSources in children of this object.")]
    [SerializeField]
    private SFXCategory[] categoryTags;
    public SFXCategory[] CategoryTags => categoryTags;
}
