/*
 * Fires one-shot UnityEvents on a city part as city health falls past set thresholds. Each part
 * registers with the scene's CityRoot on Start and unregisters on destroy. CityRoot then pushes
 * the current health fraction into SetCityDamage, which runs every not-yet-fired event whose
 * threshold is at or above that fraction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Score;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using XInputDotNetPure;
using Random = UnityEngine.Random;

namespace City
{
    public class CityPartDamage : MonoBehaviour
    {
        [SerializeField] private List<DamageEvent> m_damageEvents;
        private List<DamageEvent> m_sortedEvents;
        private CityRoot m_cityRoot;
        private List<DamageEvent> m_handledEvents = new List<DamageEvent>();
        private void Awake()
        {
            m_cityRoot = FindObjectOfType<CityRoot>();
            // Highest threshold first, so a large drop fires its events in falling-health order.
            m_sortedEvents = m_damageEvents.OrderByDescending(de => de.PercentageHealth).ToList();
        }

        private void Start()
        {
            m_cityRoot.AddCityPart(this);
        }
        
        public void SetCityDamage(float percentage)
        {
            foreach (var damageEvent in m_sortedEvents)
            {
                // Example: with thresholds 0.75 and 0.5 and health 0.4, one call fires both, and
                // later calls skip them because they are in m_handledEvents.
                if (!m_handledEvents.Contains(damageEvent) && percentage <= damageEvent.PercentageHealth)
                {
                    damageEvent.Events?.Invoke();
                    m_handledEvents.Add(damageEvent);
                }
            }
        }

        private void OnDestroy()
        {
            m_cityRoot.RemoveCityPart(this);
        }

        [Serializable]
        public struct DamageEvent
        {
            [Tooltip("Triggered when city percentage is equal or less than this, triggered once")]
            [Range(0.0f, 1.0f)]
            public float PercentageHealth;
            public UnityEvent Events;
        }
    }
}
