/*
 * Resets ScoreData when the scene loads. When the game ends, it records the elapsed time and the
 * boss and city health before loading the win or lose scene.
 */
using City;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Score
{
    public class ScoreSetter : MonoBehaviour
    {
        [SerializeField] private CityRoot m_cityRoot;
        public void Awake()
        {
            ScoreData.Reset();
        }

        public void GameFinished(bool win)
        {
            ScoreData.TimePassed = Time.timeSinceLevelLoad;
            // Both health fractions are stored multiplied by 100.
            ScoreData.BossHealthLeft = FindObjectOfType<BossBehaviour>().GetHealthPercentage() * 100f;
            ScoreData.CityPercentageHealthLeft = m_cityRoot.GetHealthPercentage() * 100f;
            if (win)
            {
                SceneManager.LoadScene("WinningScreen");
            }
            else
            {
                SceneManager.LoadScene("LoosingScreen");
            }
        }
    }
}
