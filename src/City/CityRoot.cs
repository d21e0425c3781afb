/*
 * Tracks city health as a count of remaining hits, taken from CityConfig, and shows the lost
 * fraction on a UI slider. After each hit it pushes the remaining fraction to every registered
 * CityPartDamage. When the count reaches zero, it ends the game as a loss through ScoreSetter.
 */
using System;
using System.Collections.Generic;
using Score;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XInputDotNetPure;
using Random = UnityEngine.Random;

namespace City
{
    public class CityRoot : MonoBehaviour
    {
        [SerializeField] private CityConfig m_cityConfig;
        [SerializeField] private ScoreSetter m_scoreSetter; 
        private int m_currentHp;
        private List<CityPartDamage> m_currentCityParts = new List<CityPartDamage>();

        [SerializeField] private Slider m_slider;

        public float GetHealthPercentage()
        {
            // Multiplying by 1f forces float division; for example, 3 of 4 hits left gives 0.75.
            return m_currentHp / (m_cityConfig.NumberOfStonesTillDeath * 1f);
        }
        
        private void Awake()
        {
            m_currentHp = m_cityConfig.NumberOfStonesTillDeath;
            var percentage = m_currentHp / (m_cityConfig.NumberOfStonesTillDeath * 1f);
            // The slider shows damage taken, so it starts at 0.
            m_slider.value = 1f - percentage;
        }

        public void DoDamage()
        {
            m_currentHp--;
            var percentage = m_currentHp / (m_cityConfig.NumberOfStonesTillDeath * 1f);
            foreach (var cityPart in m_currentCityParts)
            {
                cityPart?.SetCityDamage(percentage);
            }

            m_slider.value = 1f - percentage;
            if (m_currentHp <= 0)
            {
                m_scoreSetter.GameFinished(false);
            }
        }

        public void RemoveCityPart(CityPartDamage cityPartDamage)
        {
            m_currentCityParts.Remove(cityPartDamage);
        }

        public void AddCityPart(CityPartDamage cityPartDamage)
        {
            m_currentCityParts.Add(cityPartDamage);
            // Brings a part that registers late up to date, firing any thresholds already crossed.
            cityPartDamage.SetCityDamage(m_currentHp / (m_cityConfig.NumberOfStonesTillDeath * 1f));
        }

        
    }
}
