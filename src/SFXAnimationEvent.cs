/*
 * Target for animation events: plays the event's category at customSfxOrigin when one is set,
 * otherwise at SFX's global target.
 */
using UnityEngine;

public class SFXAnimationEvent : MonoBehaviour
{
    [Header("Position to play soundeffects from. (Optional)")]
    [SerializeField] private Transform customSfxOrigin;

    private void playSFX(SFXCategory category)
    {
        if (customSfxOrigin)
        {
            SFX.PlayAtPosition(category, customSfxOrigin.position);
        }
        else
        {
            SFX.PlayGlobal(category);
        }
    }    
}
