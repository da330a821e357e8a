/*
 * Holds the record of one throw: whether it scored, its score multiplier and pitch number (both
 * starting at 1), a power vector and one power-up slot.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Code.Script.Bean
{
    public class Pitch
    {
        /// <summary>
        /// Only one slot exists; it starts at NONE, the enum's first member, and InsertUsedPowerUps
        /// overwrites it rather than adding to it.
        /// </summary>
        [HideInInspector]
        public PowerUp.PowerUpType powerUpType_FirstSlot;

        private Vector3 power = Vector3.zero;

        private bool scored;
        private int scoreMultiplier = 1;
        private int pitchNumber = 1;
        public void InsertUsedPowerUps(PowerUp.PowerUpType pu1)
        {
            powerUpType_FirstSlot = pu1;
        }

        public bool Scored
        {
            get
            {
                return scored;
            }
            set
            {
                scored = value;
            }
        }

        public int PitchNumber
        {
            get
            {
                return pitchNumber;
            }
            set
            {
                pitchNumber = value;
            }
        }


        public int ScoreMultiplier
        {
            get
            {
                return scoreMultiplier;
            }
            set
            {
                scoreMultiplier = value;
            }
        }

        public Vector3 Power
        {
            get
            {
                return power;
            }
            set
            {
                power = value;
            }
        }

        /// <summary>
        /// True only when the single slot equals the given type, so asking for NONE is true for a
        /// throw with no power-up.
        /// </summary>
        public bool HasPowerUp(PowerUp.PowerUpType pPowerUpType)
        {
            return powerUpType_FirstSlot == pPowerUpType;
        }
    }
}
