/*
 * Shows one row of a history list in one of two forms: a purchase entry or a currency change
 * entry. Awake caches the labels under ctrl_root and hides both the Purchase group and the Use
 * group. Each SetData overload fills the shared date label and its own group, then shows only that
 * group. Neither overload hides the other group, so calling both on one instance leaves both
 * groups visible.
 */
namespace Dorvaria.Japan
{
	using DateTime = System.DateTime;

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class ctrlPurchasehistoryItem : sslControlUnit
	{
		UILabel _date;
		GameObject _purchase;
		UILabel _name;
		UILabel _count;
		UILabel _price;
		GameObject _use;
		UILabel _info;

		// ===========================================================
		// 継承メソッド
		// ===========================================================
		public override IEnumerator Restore(Action SetFunction = null)
		{
			// 親クラスを呼ぶ
			yield return StartCoroutine(base.Restore(SetFunction));
		}

		public override IEnumerator Release()
		{
			// 親クラスを呼ぶ
			yield return StartCoroutine(base.Release());
		}

		protected override void Awake()
		{
			// 親クラスを呼ぶ
			base.Awake();

			// These child paths must match the prefab hierarchy. If a child is missing, FindChild
			// returns null and the chained call throws in Awake.
			_date     = transform.FindChild("ctrl_root/Date").GetComponent<UILabel>();

			_purchase = transform.FindChild("ctrl_root/Purchase").gameObject;
			_name     = transform.FindChild("ctrl_root/Purchase/Name").GetComponent<UILabel>();
			_count    = transform.FindChild("ctrl_root/Purchase/Count").GetComponent<UILabel>();
			_price    = transform.FindChild("ctrl_root/Purchase/Price").GetComponent<UILabel>();
			// The group stays hidden until SetData(DB_Purchasehistory.Row) activates it.
			_purchase.SetActive(false);

			_use      = transform.FindChild("ctrl_root/Use").gameObject;
			_info     = transform.FindChild("ctrl_root/Use/Info").GetComponent<UILabel>();
			_use.SetActive(false);

		}


		// ===========================================================
		// 標準メソッド
		// ===========================================================
		/// <summary>
		/// Purchase
		/// </summary>
		public void SetData(DB_Purchasehistory.Row data)
		{
			// The custom format gives a four-digit year, a zero-padded month and a zero-padded
			// day, separated by dots.
			_date.text = data.Created.ToString("yyyy.MM.dd");

			_name.text = data.Attribute.Name;

			// The two localized formats take different numbers of placeholders: two when a bonus
			// count exists, one otherwise. A PlusCount of zero or less falls to the
			// one-placeholder form.
			if (data.Attribute.PlusCount > 0)
			{
				_count.text = string.Format(Localization.Get ("PE0764"), data.Attribute.Count, data.Attribute.PlusCount);
			}
			else 
			{
				_count.text = string.Format(Localization.Get ("PE0763"), data.Attribute.Count);
			}

			// The currency prefix is looked up from the shop data by the item's name, not by the
			// purchase row.
			string payType = DB_Shop.GetPayType (data.Attribute.ItemName);
			// N0 rounds to a whole number with group separators, so a Price of 12345 shows as the
			// prefix followed by 12,345 under an en-US culture.
			_price.text = String.Format("{0}{1:N0}", payType, data.Attribute.Price);

			_purchase.SetActive(true);
		}

		/// <summary>
		/// Dina
		/// </summary>
		public void SetData(DB_ModifiedItemLog.Row data)
		{
			_date.text = data.Created.ToString("yyyy.MM.dd");

			// An unknown source tag or item name gives an empty piece, which still leaves its
			// brackets and spaces in the line.
			string type = GetTypeName(data.Where);
			string name = GetDinaName(data.ItemName, data.Count);
			string plus = GetPlusName(data.Count);
			// For Where "msg_shop", ItemName "characterdina" and Count -50, the line becomes the
			// PE0897 label in brackets, the PE0779 text formatted with 50, then the PE0782 text.
			_info.text = string.Format("[{0}] {1} {2}", type, name, plus);

			_use.SetActive(true);
		}

		private string GetTypeName(string where)
		{
			// Matching is exact and case-sensitive, and any tag not listed returns an empty
			// string.
			switch(where)
			{
			case "msg_social":				return Localization.Get ("PE0887");		//ソーシャル
			case "msg_outpost":				return Localization.Get ("PE0888");		//デスゲーム
			case "msg_arena":				return Localization.Get ("PE0889");		//闘技場
			case "msg_coin":				return Localization.Get ("PE0890");		//コイン
			case "msg_system":				return Localization.Get ("PE0891");		//システム
			case "msg_achievement":			return Localization.Get ("PE0892");		//アチーブメント
			case "msg_quest":				return Localization.Get ("PE0893");		//クエスト
			case "msg_collection":			return Localization.Get ("PE0894");		//コレクション
			case "msg_levelup":				return Localization.Get ("PE0895");		//レベルアップ
			case "msg_gatcha":				return Localization.Get ("PE0896");		//ガチャ
			case "msg_shop":				return Localization.Get ("PE0897");		//ショップ
			case "msg_coupon":				return Localization.Get ("PE0898");		//クーポン
			case "msg_hottime":				return Localization.Get ("PE0899");		//ホットタイム
			case "msg_login":				return Localization.Get ("PE0900");		//ログインボーナス
			case "msg_join":				return Localization.Get ("PE0901");		//ジョイン報酬
			case "msg_introducer":			return Localization.Get ("PE0902");		//紹介者ボーナス
			case "msg_nominator":			return Localization.Get ("PE0903");		//被紹介者ボーナス
			case "msg_outpostdailly":		return Localization.Get ("PE0904");		//デスゲームディリー
			case "msg_house":				return Localization.Get ("PE0905");		//攻城戦
			case "resultshop":				return Localization.Get ("PE0906");		//ショップ購入料
			case "resultrandbox":			return Localization.Get ("PE0907");		//ランダムボックス
			case "rankreward":				return Localization.Get ("PE0908");		//ランキング報酬
			case "eventreward":				return Localization.Get ("PE0909");		//イベント報酬
			case "clearlevel":				return Localization.Get ("PE0910");		//クリア報酬
			case "collectioncoin":			return Localization.Get ("PE0911");		//コレクションコイン購入
			case "helperreward":			return Localization.Get ("PE0912");		//助っ人報酬
			case "shopprivate":				return Localization.Get ("PE0913");		//ショップオプション
			case "shopincrease":			return Localization.Get ("PE0914");		//在庫増加
			case "shopindivision":			return Localization.Get ("PE0915");		//倉庫1番から分割購入
			case "cashpurchase":			return Localization.Get ("PE0916");		//宝石購入
			case "resultdungeon":			return Localization.Get ("PE0917");		//爆獄
			}
			return string.Empty;
		}

		private string GetDinaName(string dina, int count)
		{
			switch(dina)
			{
			// Mathf.Abs drops the sign, so the amount always shows as positive. GetPlusName shows
			// the direction separately.
			case "characterdina":			return string.Format(Localization.Get ("PE0779"), Mathf.Abs(count));
			case "charactercash":			return string.Format(Localization.Get ("PE0780"), Mathf.Abs(count));
			}
			return string.Empty;
		}

		private string GetPlusName(int plus)
		{
			if (plus > 0)
			{
				return Localization.Get ("PE0781");
			}
			else if (plus < 0)
			{
				return Localization.Get ("PE0782");
			}

			// A count of zero gives no direction text.
			return string.Empty;
		}
	}
}
