/*
 * Names the power-up kinds and counts the uses of one power-up.
 */
using UnityEngine;

namespace Assets.Code.Script.Bean
{
	public class PowerUp
	{
		public enum PowerUpType
		{
			NONE,
			BIGGER_RING,
			MULTIPLIER,
			FORCE_VISUAL_CLUE,
			SECOND_CHANCE,
			STOP_TIME,
			GUIDED_BALL,
			MULTIPLIERX3,
			MULTIPLIERX4
		}

		int usesPerGame;
		int charges;

		PowerUpType type;

		public PowerUp (PowerUpType pType, int pUsesPerGame)
		{
			type = pType;
			usesPerGame = pUsesPerGame;
		}

		/// <summary>
		/// Each call adds a charge; the result is true only on the call that reaches usesPerGame
		/// exactly, and false before and after it.
		/// </summary>
		public bool Use ()
		{
			charges++;
			return charges == usesPerGame;
		}

		public PowerUpType Type
		{
			get
			{
				return type;
			}
		}
	}
}
