using System.Collections.Generic;

namespace SSL.Battle
{
    /// <summary>
    /// A side's cards and deck-wide values, as BattleCalculator and the skills read them.
    /// Implemented by BattleActor, DeckActor and EncounterActor.
    /// </summary>
    public interface IDeck
    {
        List<BattleCard> GetMainDeck();
        List<BattleCard> GetSupportDeck();
        BattleCard GetAssistCard();
        BattleCard GetElementalCard();

        float GetEHA();
        float GetEAA();

        int GetDamageReduce();
        float GetRes();

        // Passive skills raise the deck's base attributes through this.
        void AddAttrValue(AttrType attr, float value);
    }
}
