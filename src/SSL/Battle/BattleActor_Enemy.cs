/*
 * Base for enemy actors, exposing the status component found under the elemental card's 3D object,
 * or null when that card or object is missing.
 */
using UnityEngine;

using static Table.Enumerations;

namespace SSL.Battle
{
	public abstract class BattleActor_Enemy : BattleActor
	{
		public BattleActor_Enemy()
		{

		}

		public ctrlBattle_3DCardStatus Enemy3DCardStatus
		{
			get 
			{
				BattleCard card = GetElementalCard();

				if(card == null || card.Card3D == null)
				{
					return null;
				}

				return card.Card3D.GetComponentInChildren<ctrlBattle_3DCardStatus>();
			}
		}
	}
}
