/*
 * Shows the player's elemental card in the social raid battle and plays its effects. Either
 * ReadyDeck overload resolves the elemental card's inventory data, from a party slot or from a
 * battle actor, and builds its thumbnail under layerCard. prefBattleThumbnail is then repointed at
 * that instance, which Active_ThumbnailEffect uses as the parent for effects. AttackBackup flashes
 * the attack layer, and MsgClickIntegratedBuff opens the integrated buff dialog.
 */
using UnityEngine;
using System.Collections;
using Mosframe.Linq;
using SSL;
using SSL.Battle;
using Dorvaria.Japan;


public class ctrlSocialRaid_Leader : sslControlUnit
{
    public ctrlBattle_CardThumbnail prefBattleThumbnail;
    protected ctrlBattle_CardThumbnail leaderThumbnail;

    public GameObject layerCard;
    public GameObject layerAttack;
    public GameObject layerOverHit;
	public GameObject prefabDamage;


    public GameObject attackReadyEffect;
    public GameObject _goIntegratedBuff;

    public string attackEffect = "BE_R_Bonus_Attack";
    public Vector3 attackEffectPosBackup = new Vector3();

    public IEnumerator ReadyDeck(sysBattlePlayer user)
    {
        // 공격이펙트의 쉐이더를 로드해온다.
        foreach (Material mat in layerAttack.GetComponent<MeshRenderer>().materials)
        {
            // Each material gets the shader that Shader.Find returns for its own shader name,
            // binding it to the shader available at runtime.
            mat.shader = Shader.Find(mat.shader.name);
        }
        // The attack layer stays hidden until AttackBackup shows it.
        layerAttack.SetActive(false);

        sysBattleParty party = user.partys[DeckSlotNum.ElementalSlot];
        InventoryData info = party.data as InventoryData;

        // 원소 카드 레이어에 카드 섬네일을 추가한다.
        GameObject newThumbnail = NGUITools.AddChild(layerCard, prefBattleThumbnail.gameObject); 

        if (newThumbnail != null)
        {
            newThumbnail.name = info.CardID.ToString();
            newThumbnail.transform.localPosition = Vector3.zero;
            // From here the field holds the instance, not the prefab: effect calls attach to it,
            // and a later ReadyDeck clones this instance.
            prefBattleThumbnail = newThumbnail.GetComponent<ctrlBattle_CardThumbnail>();
            if (prefBattleThumbnail != null)
            {
                yield return StartCoroutine(prefBattleThumbnail.ReadyThumbnail(info, info.GetItemType));
            }
        }
    }

    // 수신카드 메니저로부터 받아온 데이터를 화면에 출력한다
    //-------------------------------------[ 스킬핵심 ]-------------------------------------//
    public IEnumerator ReadyDeck(SSL.Battle.BattleActor player)
    {
        // 공격이펙트의 쉐이더를 로드해온다.
        foreach (Material mat in layerAttack.GetComponent<MeshRenderer>().materials)
        {
            mat.shader = Shader.Find(mat.shader.name);
        }
        layerAttack.SetActive(false);

        // Same flow as the party-slot overload, but the card comes from the actor's elemental
        // card.
        SSL.Battle.BattleCard elemental = player.GetElementalCard();
        InventoryData info = elemental.Data as InventoryData;

        // 원소 카드 레이어에 카드 섬네일을 추가한다.
        GameObject newThumbnail = NGUITools.AddChild(layerCard, prefBattleThumbnail.gameObject); 

        if (newThumbnail != null)
        {
            newThumbnail.name = info.CardID.ToString();
            newThumbnail.transform.localPosition = Vector3.zero;
            prefBattleThumbnail = newThumbnail.GetComponent<ctrlBattle_CardThumbnail>();
            if (prefBattleThumbnail != null)
            {
                yield return StartCoroutine(prefBattleThumbnail.ReadyThumbnail(info, info.GetItemType));
            }
        }
    }

	//-------------------------------------[ 스킬핵심 ]-------------------------------------//
    // 보너스 공격 이펙트를 재생한다
    public IEnumerator Active_ThumbnailEffect(string thumbnailEffect)
    {
        // Reads the effect from bundle assets; nothing is shown if it is not found.
        GameObject refMatinee = GetBundleAsset<GameObject>(SSL.ePathT.Effect,thumbnailEffect);
		if (refMatinee != null) {

            GameObject effectInst = NGUITools.AddChild(prefBattleThumbnail.inputThumbnail.gameObject, refMatinee);
            yield return new WaitForSeconds(0.5f);

            var particls = effectInst.GetComponentsInChildren<ParticleSystem>();
            float removeDuration = 3f;
            if (particls.Length > 0)
            {
                // The effect lives as long as its longest particle system, so durations of 1.2 and
                // 2.5 give 2.5; with no particle systems it lives 3 s.
                var maxDuration = particls.OrderByDescending(data => data.duration).FirstOrDefault();
                removeDuration = maxDuration.duration;
            }
			
			// Destroy is deferred, so effectInst is still usable for the render queue setup below.
			Destroy(effectInst, removeDuration);

            if (null != effectInst)
            {
                ctrlRenderQueuePack packRQ = effectInst.GetComponent<ctrlRenderQueuePack>();
                packRQ.offset = 1;
                packRQ.SetWidget(prefBattleThumbnail.inputThumbnail);
            }
		}

	}

	//-------------------------------------[ 스킬핵심 ]-------------------------------------//
    // 보너스공격 준비 : 각 원소별 보너스 프리셋을 활성화한다.
    public IEnumerator AttackBackup()
    {
        // The attack layer is shown for 1.5 s and then hidden again.
        layerAttack.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        layerAttack.SetActive(false);
    }

    public void MsgClickIntegratedBuff()
    {
        sslDialogAgent dialogAgent = sslProcess.I.Layer.GetDialogAgent();
        // The callback receives the new dialog's guid, and the dialog's Init runs as a coroutine
        // on the dialog itself.
        dialogAgent.StartCoroutine(dialogAgent.Show(eDialogInst.IntegratedBuff, (guid) =>
        {
            unitDIntegratedBuff integratedBuff = dialogAgent.Find(guid) as unitDIntegratedBuff;
            if( integratedBuff != null )
            {
                integratedBuff.StartCoroutine(integratedBuff.Init());
            }

        }));
    }
}
