using UnityEngine;
using SSL.Battle;

/// <summary>
/// What a BattleManager asks of the screen that shows its fight. The layout shows each step and
/// then drives the manager on (BattleManager.UpdateState / AddTurnCount through the actors).
/// Implemented by layoutNewBattle and layoutNewSocialRaid.
/// </summary>
public interface IBattleLayout
{
    BattleData GetBattleData();

    void ShowBattleIntro(GameObject sender);
    void ShowBattleEnd(bool isPlayerWin, string msg);
    void ShowAdventage(int aaa, int lva);
    void ShowMomentum(BattleActor actor, float mmtWaitTime);
    void ShowBattleView(BattleActor actor, int damage = 0);
    void ShowBuff(BattleActor actor);

    // Social raid only.
    void ShowSupportAttack(SupportAttackInfo.supportAttackType type, int dmg);
    void ShowGossip(string msg);
    void ResetPlayerState(BattleActor actor);
}
