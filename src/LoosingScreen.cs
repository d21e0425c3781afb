/*
 * Shows the elapsed time and the boss's remaining health percent from ScoreData when the screen
 * starts.
 */
using TMPro;
using UnityEngine;

public class LoosingScreen : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI textmeshPro;

    void Start()
    {
        textmeshPro.SetText("The city was destroyed in {0}s \n and the boss had {1}% hp left ", ScoreData.TimePassed, ScoreData.BossHealthLeft);
    }
}
