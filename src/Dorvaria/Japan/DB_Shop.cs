using System;
using System.Collections.Generic;
using Table;

// THIS FILE HAS BEEN GENERATED FROM TABLE: Shop

namespace Dorvaria.Japan
{
    using Mosframe;

    /// <summary>
    /// Shop products, where each row holds product and price tiers chosen by the player's purchase
    /// step.
    /// </summary>
    public class DB_Shop : DB_Base
    {
		public string	CallbackUrl				= string.Empty;											//!< 콜백 URL
		public string	FinishPageUrl			= string.Empty;											//!< 가맹점 최종 페이지 URL

		/// <summary>
		/// 아이템 단계별 인덱스 체크
		/// </summary>
		public static int GetProductIndex( DB_Shop.Row row )
		{
			// Returns the first tier whose BuyStart..BuyEnd range holds Step, both ends inclusive.
			// With ranges 1-3 and 4-6 and Step 5, the result is 1.
			for( int i = 0; i < row.Attribute.Product.Count; i++ )
			{
				DB_Shop.Row.Attributes.PRODUCT_INFO tProduct = row.Attribute.Product[i];
				if( tProduct.BuyStart <= row.Step && 
					row.Step <= tProduct.BuyEnd )
				{
					return i;
				}
			}

			// No matching range, or an empty list, also gives 0, so callers cannot tell a miss
			// from the first tier and must check that the list is not empty before indexing.
			return 0;
		}

		/// <summary>
		/// 가격 단계별 인덱스 체크
		/// </summary>
		public static int	GetPayIndex( DB_Shop.Row row )
		{
			// Uses the same inclusive-range rule as GetProductIndex but over the price tiers,
			// which may be split at different steps.
			for( int i = 0; i < row.Attribute.Pays.Count; i++ )
			{
				DB_Shop.Row.Attributes.PAYS_INFO tCost = row.Attribute.Pays[i];
				if( tCost.BuyStart <= row.Step && 
					row.Step <= tCost.BuyEnd )
				{
					return i;
				}
			}

			return 0;
		}

		/// <summary>
		/// 상품 타입 마크(가격 노출 기호) 확인
		/// </summary>
		public static string GetPayType( string type )
		{
			// Matching is case-sensitive. "dina" and "cash" both show the Cash mark, and an
			// unknown code gives an empty string.
			switch( type )
			{
			case "KRW"    : return PAY_TYPE.KRW;
			case "JPY"	  : return PAY_TYPE.JPY;
			case "USD"    : return PAY_TYPE.USD;
			case "karma"  : return PAY_TYPE.KARMA;
			case "fame"	  : return PAY_TYPE.FAME;
			case "dina"   : return PAY_TYPE.CASH;
			case "cash"	  : return PAY_TYPE.CASH;
			}
			return string.Empty;
		}

		/// <summary>
		/// 상품 플래그 마크(이미지 경로) 확인
		/// </summary>
		public static string GetFlagMark( int type )
		{
			// An unknown flag value gives an empty string, meaning no mark image.
			switch( type )
			{
			case (int)FLAG_TYPE.ADDITEM		: return FLAG_MARK.ADDITEM;
			case (int)FLAG_TYPE.HIT			: return FLAG_MARK.HIT;
			case (int)FLAG_TYPE.LIMITED		: return FLAG_MARK.LIMITED;
			case (int)FLAG_TYPE.ARRIVAL		: return FLAG_MARK.ARRIVAL;
			case (int)FLAG_TYPE.DIVISION	: return FLAG_MARK.DIVISION;
			}
			return string.Empty;
		}

		/// <summary>
		/// OrderNum 값으로 정렬된 리스트를 반환
		/// </summary>
		public List<DB_Shop.Row> GetSortByOrder()
		{
			List<DB_Shop.Row> sortedRows = new List<DB_Shop.Row>();
			
			// Rows that are not DB_Shop.Row are added as null and would throw during the sort.
			foreach (KeyValuePair<long, object> tPair in this)
			{
				sortedRows.Add(tPair.Value as DB_Shop.Row);		
			}

			sortedRows.Sort(cbSortByOrder);

			return sortedRows;
		}

		/// <summary>
		/// 정렬 함수
		/// </summary>
		private static int cbSortByOrder(Row r1, Row r2)
		{
			// Never returns 0, so rows with equal OrderNum have no defined relative order.
			return r1.Attribute.Attr.OrderNum < r2.Attribute.Attr.OrderNum ? -1 : 1;
		}

		public class TYPE
		{
			public const string CASH	= "CashShop";		//!< 캐쉬 상점
			public const string ITEM	= "ItemShop";		//!< 아이템 상점
			public const string BOX		= "BoxShop";		//!< 가챠 상점
			public const string POP		= "popshop";		//!< 포인트 상점
			public const string PlusOper= "PlusOperShop";	// 플러스 오퍼 상점
			public const string Deck	= "DeckShop";
			public const string Soul	= "SoulstoneShop";
			public const string CRAFT	= "CraftShop";
			public const string AP		= "ApShop";
		}

		public class BUY_TYPE
		{
			public const string NORMAL			= "NORMAL";			//!< 일반 구매
			public const string PUBLIC 			= "PUBLIC";			//!< 컬렉션 범용 재화
			public const string PRIVATE			= "PRIVATE";		//!< 컬렉션 전용 재화	
			public const string INCREASE		= "INCREASE";		//!< 일반 구매 + 가격 점진적 증가
			public const string DIVISION		= "DIVISION";		//!< 일반 구매 + 가격 점진적 감소
		}

		public class FLAG_MARK
		{
			public const string ADDITEM		= "additem";			
			public const string HIT			= "Hit";				
			public const string LIMITED		= "Limit";			
			/// <summary>
			/// Has the same image path as LIMITED, so arrival and limited products show the same
			/// mark.
			/// </summary>
			public const string ARRIVAL		= "Limit";					
			public const string DIVISION	= "Sale";
		}

		public class FLAG_TYPE
		{
			public const int ADDITEM		= 0;					//!< 값 상승
			public const int HIT			= 1;					//!< 히트
			public const int LIMITED		= 2;					//!< 한정
			public const int ARRIVAL		= 3;					//!< 입하
			public const int DIVISION		= 4;					//!< 할인
		}

		public class PAY_TYPE
		{
			/// <summary>
			/// A verbatim string, so this is a single backslash character.
			/// </summary>
			public const string KRW			= @"\";					//!< (운영 한국 전용)
			public const string JPY			= "￥";					//!< 엔
			public const string USD			= "$";					//!< (서브시스템 공용)
			public const string KARMA		= "Karma";				//!< 아이템 상점
			public const string FAME		= "Fame";				//!< 포인트 상점
			public const string CASH		= "Cash";				//!< 캐쉬 상점
		}

		public enum STATE
		{
			DISABLE		=0,	//!< 현재 적용 안됨
			POINT		=1,	//!< 포인트형 아이템 상점
			CASH		=2,	//!< 현금 아이템 상점
		}
		
		public enum VIEW_TYPE
		{
			DEFAULT		=0,	//!< 디폴트 아이템 상점
			BATTLE_LOSE	=1,	//!< 전투패배 이미지 사용
			RAID_LOSE	=2,	//!< 레이드 패배 이미지 사용
			RAID_ENCHANT=3,	//!< 레이드 인챈트 이미지 사용
		}

        [Serializable]
        public class Row : DB_Base.Row
        {
			public xXorInt AppIdx	= 0;										//!< 서브앱 고유번호
			public string  Type		= string.Empty;								//!< 상점 구분
			public string  Name		= string.Empty;								//!< 상품 명
			public xXorString Code	= string.Empty;								//!< 상품 코드 (개별 구분 코드, 상품 이름 등에 활용)
			public DateTime Date_Start = DateTime.MinValue;						//!< 판매 기간 시작
			public DateTime Date_End   = DateTime.MinValue;						//!< 판매 기간 종료
			public xXorInt  State = 0;											//!< 노출 상태
			public Attributes Attribute = new Attributes(string.Empty);	    	//!< 상점 구성 정보
			public string  BuyType  = string.Empty;								//!< 판매 방식
			public xXorInt BuyCount = 0;										//!< 구매 횟수
			/// <summary>
			/// The purchase step that GetProductIndex and GetPayIndex compare against the
			/// BuyStart..BuyEnd ranges.
			/// </summary>
			public xXorInt Step = 0;											//!< 구매 단계

            [Serializable]
            public class Attributes : DB_Base.Row.Attributes
            {
                public ATTR_INFO Attr = new ATTR_INFO(string.Empty);
				public List<PRODUCT_INFO> Product = new List<PRODUCT_INFO>();
				public List<PAYS_INFO> Pays = new List<PAYS_INFO>();

                public Attributes(string JsonString)
                    : base(JsonString)
                {

                }

                public Attributes(xJsonData JsonData)
                    : base(JsonData)
                {

                }

                [Serializable]
                public class ATTR_INFO : xRemoteAttributes
                {
					public xXorInt OrderNum = 0;			//!< 순서

					public ATTR_INFO(string JsonString)
					: base(JsonString)
					{
					}

					public ATTR_INFO(xJsonData JsonData)
					: base(JsonData)
					{
					}
                }

                [Serializable]
                public class PRODUCT_INFO : xRemoteAttributes
                {
					public xXorInt  BuyStart     = 0;						//!< 구매 시작
					public xXorInt  BuyEnd       = 0;						//!< 구매 끝
					public string   Name         = string.Empty;			//!< 상품명
					public string   Description  = string.Empty;			//!< 상품 추가명
					public string   ItemType     = string.Empty;			//!< 상용 구Table.Enumerations 타입
					public string   ItemName     = string.Empty;			//!< 상용 구Table.Enumerations 이름
					public xXorInt  FlagType     = 0;						//!< 상품 플래그
					public xXorInt  flagnum      = 0;						//!< 상품 값
					public string   FlagMessage  = string.Empty;			//!< 플래그 메세지
					public xXorInt  Count        = 0;						//!< 상품 구매 수량
					public xXorInt  PlusCount    = 0;						//!< 상품 추가 수량
					public string   Detail       = string.Empty;			//!< 자세히 보기 정보
					public string   ImageUrl     = string.Empty;			//!< 상품 이미지

					public PRODUCT_INFO(string JsonString)
					: base(JsonString)
					{
					}

					public PRODUCT_INFO(xJsonData JsonData)
					: base(JsonData)
					{
					}
                }

                [Serializable]
                public class PAYS_INFO : xRemoteAttributes
                {
					public float     Price;						//!< 상품 가격
					public float     SaleCount;					//!< 상품 할인율
					public xXorInt   BuyStart     = 0;			//!< 구매 시작
					public xXorInt   BuyEnd       = 0;			//!< 구매 끝
					public string    ItemType     = string.Empty;//!< 상용 구Table.Enumerations 타입
					public string    ItemName     = string.Empty;//!< 상용 구Table.Enumerations 이름

					public PAYS_INFO(string JsonString)
					: base(JsonString)
					{
					}

					public PAYS_INFO(xJsonData JsonData)
					: base(JsonData)
					{
					}
                }
			}
		}
	}
}
