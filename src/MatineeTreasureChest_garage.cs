/*
 * Plays a treasure-chest opening that shows items from the item table in turn. GetItemActive
 * spawns the two chest effects, plays the chest's "start" clip and after 1.5 s starts GetItem.
 * GetItem picks the next item id, puts that item's material on _itemTexture, pops the card out
 * and, for itemTypeNum 0 or 1, shows a label and runs GetTextChange, which ends by showing
 * getItemBtn. reGetItem clears the card effect and button and runs GetItem again for the next
 * item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SSL;
using Mosframe;
using Mosframe.AssetBundle;

public class MatineeTreasureChest_garage : xAssetBundleBehaviour {

	public GameObject		itemCard;
	public GameObject		aniChest;
	public GameObject[]		effectChest;
	public GameObject		effectCard;
	public GameObject		getItemBtn;
	public GameObject		getText;
	public GameObject[]		pos;
	public GameObject[] 	getTextSelect;
	public GameObject 		disable;
    
	GameObject[]			instEffectChest = new GameObject[2];
	GameObject				instEffectCard;
	TweenPosition			twpItemCard;
	TweenScale				twsItemCard;
	TweenRotation			twrItemCard;
	TweenPosition			twpGetText;
	Animation				animChest;
	
	public int				itemTypeNum;
	int currItemId;
    [SerializeField]
    UITexture _itemTexture = null;
	
	Vector3 strItemCardP	= new Vector3(0.0f, -200.0f, 0.0f);
	Vector3 midItemCardP	= new Vector3(0.0f, 400.0f, -100.0f);
	Vector3 endItemCardP	= new Vector3(0.0f, 0.0f, -150.0f);
	Vector3 strItemCardS 	= new Vector3(0.3f, 0.3f, 0.3f);
	Vector3 endItemCardS 	= new Vector3(1.0f, 1.0f, 1.0f);
	Vector3 strItemCardR 	= new Vector3(0.0f, 360.0f, 0.0f);
	Vector3 endItemCardR 	= new Vector3(0.0f, 0.0f, 0.0f);
	Vector3 strGetTextP 	= new Vector3(900.0f, 0.0f, -160.0f);
	Vector3 midGetTextP 	= new Vector3(0.0f, 0.0f, -160.0f);
	Vector3 endGetTextP 	= new Vector3(-900.0f, 0.0f, -160.0f);
	Vector3 strGetTextSmallP= new Vector3(-777.0f,283.0f, -160.0f);
	Vector3 endGetTextSmallP= new Vector3(-72.0f, 283.0f, -160.0f);
	Vector3 strGetTextS		= new Vector3(1.0f,1.0f, 1.0f);
	Vector3 endGetTextS		= new Vector3(0.5f, 0.5f, 0.5f);


	protected override IEnumerator Start()
	{
		yield return base.StartCoroutine(base.Start());
		// Outside the Battle layout Start ends at once; in Battle it polls every 0.25 s until the
		// process reports its data ready.
		if (sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Battle)
		{
			yield break;
		}
		while (sslProcess.I.isDataReadyEnable == false) yield return new WaitForSeconds(0.25f);
	}

	protected override void Awake(){
        base.Awake();
		if(itemCard != null && aniChest != null && getText != null)
		{	
			animChest 		= aniChest.GetComponent<Animation>();
			twpItemCard 	= itemCard.GetComponent<TweenPosition>();
			twsItemCard 	= itemCard.GetComponent<TweenScale>();
			twrItemCard 	= itemCard.GetComponent<TweenRotation>();
			twpGetText 		= getText.GetComponent<TweenPosition>();
		}
		
		itemCard.SetActive(false);
		disable.SetActive(false);
		getItemBtn.SetActive(false);
		getTextSelect[0].SetActive(false);
		getTextSelect[1].SetActive(false);
	}
	
	public IEnumerator GetItemActive(){
		disable.SetActive(true);
		instEffectChest[0] = NGUITools.AddChild(pos[0],effectChest[0]);
		instEffectChest[1] = NGUITools.AddChild(pos[0],effectChest[1]);
		animChest.Play("start");
		yield return new WaitForSeconds(1.5f);
        StartCoroutine("GetItem");
	}
	
	int GetItemID()
	{
		// Returns the first id in table order above currItemId, or the first row's id when
		// currItemId is 0; with rows 10, 20, 30 the calls give 10, 20, 30, then reset to 0 and
		// recurse to give 10. An empty table would recurse with no end.
		var it = Dorvaria.Japan.CT_ItemInfos.I.GetEnumerator();
		while (it.MoveNext())
		{
			var id = (Dorvaria.Japan.CT_ItemInfos.Row)it.Current.Value;
			if (currItemId == 0) return (int)id.ItemlID;
			if (id.ItemlID > currItemId) return (int)id.ItemlID;
		}
		currItemId = 0;
		return GetItemID();
	}

	public IEnumerator GetItem()
	{
		currItemId = GetItemID();
		var itemR = Dorvaria.Japan.CT_ItemInfos.I[currItemId];
 		// A missing row or material leaves _itemTexture showing the previous item.
 		if (itemR != null) {
			yield return StartCoroutine(LoadBundle(ePathT.Item, itemR.Normal, true));
			Material matItem = GetBundleAsset<Material>(ePathT.Item, itemR.Normal, true);
			if (null != matItem) {
				_itemTexture.material = matItem;
				_itemTexture.mainTexture = matItem.mainTexture;
			}
		}

		// Resets the text that GetTextChange shrank and moved, so a rerun from reGetItem starts it
		// full size at x 900.
		getText.transform.localScale = strGetTextS;
		getText.transform.localPosition = strGetTextP;
		
		//アイテムカードの飛び出し
		itemCard.SetActive(true);
		// Card timeline: rises from y -200 to 400 in 0.4 s while growing 0.3 to 1 and turning 360
		// to 0 on Y; at 0.4 s it drops to z -150, and the effect spawns at 0.6 s.
		twpItemCard.from	= strItemCardP;
		twpItemCard.to		= midItemCardP;
		twpItemCard.duration = 0.4f;
		twpItemCard.enabled	= true;
        twpItemCard.ResetToBeginning();

		twsItemCard.from	= strItemCardS;
		twsItemCard.to		= endItemCardS;
		twsItemCard.duration = 0.5f;
		twsItemCard.enabled	= true;
        twsItemCard.ResetToBeginning();

		twrItemCard.from	= strItemCardR;
		twrItemCard.to		= endItemCardR;
		twrItemCard.duration = 0.5f;
		twrItemCard.enabled	= true;
        twrItemCard.ResetToBeginning();

		yield return new WaitForSeconds(0.4f);
		
		twpItemCard.from	= midItemCardP;
		twpItemCard.to		= endItemCardP;
		twpItemCard.duration = 0.3f;
		twpItemCard.enabled	= true;
        twpItemCard.ResetToBeginning();

		yield return new WaitForSeconds(0.2f);

		instEffectCard = NGUITools.AddChild(pos[1],effectCard);

		// Any other itemTypeNum shows no label and skips GetTextChange, so getItemBtn stays
		// hidden.
		if(itemTypeNum == 0)
		{
			getTextSelect[0].SetActive(true);
			getTextSelect[1].SetActive(false);
			StartCoroutine("GetTextChange");
		}
		if(itemTypeNum == 1)
		{
			getTextSelect[0].SetActive(false);
			getTextSelect[1].SetActive(true);
			StartCoroutine("GetTextChange");
		}
	}

	public IEnumerator GetTextChange(){

		// Text timeline: x 900 to 0, at 1.0 s on to -900, at 1.5 s half size along y 283 from -777
		// to -72, and at 1.8 s the button appears.
		twpGetText.from		= strGetTextP;
		twpGetText.to		= midGetTextP;
		twpGetText.enabled	= true;
        twpGetText.ResetToBeginning();

		yield return new WaitForSeconds(1.0f);
		
		twpGetText.from	= midGetTextP;
		twpGetText.to	= endGetTextP;
		twpGetText.enabled = true;
        twpGetText.ResetToBeginning();

		yield return new WaitForSeconds(0.5f);
		
		getText.transform.localScale= endGetTextS;
		twpGetText.from				= strGetTextSmallP;
		twpGetText.to				= endGetTextSmallP;
		twpGetText.enabled			= true;
        twpGetText.ResetToBeginning();

		yield return new WaitForSeconds(0.3f);
		getItemBtn.SetActive(true);
	}

	public void reGetItem(){
		// Destroys the previous card effect so repeated picks do not stack instances.
		Destroy(instEffectCard);
		getItemBtn.SetActive(false);
		StartCoroutine("GetItem");
	}
}
