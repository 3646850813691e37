/*
 * Plays the bonus attack notice. Awake checks that both the highlight background and the notice
 * prefab are set, and BattleNotice spawns the prefab under the background and hands sender and
 * function to its own BattleNotice coroutine.
 */
using UnityEngine;
using SSL.Battle;

public class ctrlSocialRaid_BounsAttack : sslControlUnit
{
    public GameObject prefMatineeBounsAttack;
    public UISprite spriteBack; // 보너스 어택 하이라이트 배경
    bool isVaild = false;

    protected override void Awake()
    {
        base.Awake();

        if (spriteBack != null && prefMatineeBounsAttack != null)
            isVaild = true;
    }

    public void BattleNotice(GameObject sender, string function)
    {
        if (!isVaild)
            return;

        GameObject inst = NGUITools.AddChild(spriteBack.gameObject, prefMatineeBounsAttack);

        if (inst != null)
        {
            matineeBounsAttack matinee = inst.GetComponent<matineeBounsAttack>();
            StartCoroutine(matinee.BattleNotice(sender, gameObject, function));
        }
    }
}
