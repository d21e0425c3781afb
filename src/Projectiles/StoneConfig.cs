using UnityEngine;

namespace Projectiles
{
    [CreateAssetMenu(menuName = "ScriptableObjects/Projectile/StoneConfig")]
    public class StoneConfig : ScriptableObject
    {
        // Ausgangswert: nicht mit Spieler, noch keine Multiplikatoren
        public int stunDuration;
        public int damageDealt;

        public float playerHoldTime; // How long can the player hold the stone? Pick a reasonable amount of seconds

        // Multiplikatorne: (wird von mir, der es gehalten hat, abhängig gemacht)
        // Auf den Ausgangswert zu rechnen nicht auf das fertig Geholte, wichtig, multiplikativ oder additiv
        public float throwDistMult;
        public float throwSpeedMult;

        public float hitboxDelay;
    }
}
