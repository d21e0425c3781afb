/*
 * Shows the elapsed time and the city's remaining health percent from ScoreData when the screen
 * starts.
 */
using TMPro;
using UnityEngine;

public class WinningScreen : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textmeshPro;

    void Start()
    {
        textmeshPro.SetText("Congratulations !! \n You managed to defeat the boss in {0}s. \n The city has {1}% hp left. ", ScoreData.TimePassed, ScoreData.CityPercentageHealthLeft ); 
    }
}
