/*
 * Runs a scripted sequence of server requests from the Unity frame loop. Each frame, Update takes
 * the entry of 명령리스트 at 다음순번 and, if that entry is checked, passes its key and optional value to
 * the attached xAction. The string-taking methods here each parse such a value with S and send one
 * RM request. A request's callback moves 다음순번 forward, or to a branch target that IF set
 * beforehand, and until then 현재순번 equals 다음순번, which keeps Update from issuing another entry.
 * OnEnable resets the counters and clamps 종료순번 before the first Update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Mosframe;
using Mosframe.Linq;

namespace Dorvaria.Japan
{
    /// <summary>
    /// All positions below are indices into 명령리스트. Update runs at most one entry per frame, and
    /// only after the previous entry's callback has moved 다음순번.
    /// </summary>
    public class TestProcess : xMonoBehaviour
    {
        /// <summary>
        /// Receives the key and value of each checked entry. If this is left empty, OnEnable fills
        /// it from a component on the same object. Update does nothing while it is null.
        /// </summary>
        public xAction       액션;
        /// <summary>
        /// Position in 명령리스트 where a run starts each time the component is enabled.
        /// </summary>
        public int           시작순번;
                 /// <summary>
                 /// Position of the entry last handed to 액션. While it equals 다음순번, Update waits.
                 /// </summary>
                 [xReadOnly] public int 현재순번;
        /// <summary>
        /// Position Update runs next. It changes only in Update (for unchecked entries), in
        /// OnCommonCallback and in IF.
        /// </summary>
        public int           다음순번;
        /// <summary>
        /// Branch target after a successful request, set by IF. A value of 0 means no branch, so
        /// position 0 cannot be a target.
        /// </summary>
        public int           다음순번_성공;
        /// <summary>
        /// Branch target after a failed request, set by IF. As with success, 0 means simply advance
        /// by one.
        /// </summary>
        public int           다음순번_실패;
        /// <summary>
        /// Last position that may run. OnEnable lowers it to the last index of 명령리스트, so the
        /// default only acts as an upper cap.
        /// </summary>
        public int           종료순번 = 1000;
        /// <summary>
        /// Script of steps. Check marks entries to execute, and Key plus Value are what Update
        /// passes to 액션.
        /// </summary>
        public xStringCheckKeyPair[] 명령리스트;

        public Charger[]     충전기리스트;

        //----------------------------------------------------------------------------------------------------
        // 캐시삭제.
        public void 캐시삭제_모두()            { RM.ClearCaches(); }
        /// <summary>
        /// None of the cache-clearing steps send a request, so no callback in this class advances
        /// 다음순번 after them.
        /// </summary>
        public void 캐시삭제_메시지()          { RM.ClearMessageCache(); }
        public void 캐시삭제_유저메일()        { RM.ClearUserMailCache(); }
        public void 캐시삭제_보상메일()        { RM.ClearRewardMailCache(); }
        public void 캐시삭제_기록보관소_가차구입()    { RM.ClearBuyGachaArchiveCache(); }
        public void 캐시삭제_기록보관소_상품구입()    { RM.ClearBuyGoodsArchiveCache(); }
        public void 캐시삭제_기록보관소_클리어던전()  { RM.ClearClearDungeonArchiveCache(); }
        public void 캐시삭제_기록보관소_카드획득()    { RM.ClearGetCardArchiveCache(); }
        public void 캐시삭제_기록보관소_몬스터킬()    { RM.ClearKillMonsterArchiveCache(); }
        public void 캐시삭제_기록보관소_오픈스토리()  { RM.ClearOpenStoryArchiveCache(); }

        //----------------------------------------------------------------------------------------------------
        // Account.
        public void 앱정보()                 { RM.GetApp().Request(OnCommonCallback); }
        /// <summary>
        /// Arguments arrive as one comma-separated string. S pads the split to at least ten
        /// entries, so an argument that was left out reaches RM as null instead of failing the
        /// indexing.
        /// </summary>
        public void 계정_회원가입(string s)  { var a=S(s);  RM.Register(a[0], a[1]).Request(OnCommonCallback); }
        public void 계정_회원탈퇴()          { RM.Unregister().Request(OnCommonCallback); }
        /// <summary>
        /// Login has its own callback chain. The script advances only after the login, the message
        /// list and the lobby banner event list all succeed; a failure at any stage leaves 다음순번
        /// unchanged.
        /// </summary>
        public void 계정_로그인(string s)    { var a=S(s);  RM.Login(a[0]).Request(OnLoginCallback); }
        public void 계정_로그아웃()          { RM.Logout().Request(OnCommonCallback); }
        public void 계정_설정(string s)      { var a=S(s);  RM.SetAccount(a[0], a[1]).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // User.
        public void 유저_읽기(string s)                      { var a=S(s);  RM.GetUser(xConvert.ToInt64(a[0], 0L), a[1]).Request(OnCommonCallback); }
        /// <summary>
        /// a[0] is sent as given, with no lookup.
        /// </summary>
        public void 유저_설정_인사말(string s)               { var a=S(s);  RM.SetUser(a[0]).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Tutorial.
        public void 튜토리얼_읽기()                          { RM.GetTutorial().Request(OnCommonCallback); }
        /// <summary>
        /// a[0] is the name of an RM_SetData.MODE constant, resolved through CONST; a[1] is passed
        /// through as a string.
        /// </summary>
        public void 튜토리얼_설정(string s)                  { var a=S(s);  RM.SetTutorial(CONST<RM_SetData.MODE>(a[0]), a[1]).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Character.
        public void 캐릭터_읽기()                            { RM.GetCharacter(0L).Request(OnCommonCallback); }
        public void 캐릭터_설정_가문(string s)               { var a=S(s);  RM.SetHouse(a[0]).Request(OnCommonCallback); }
        /// <summary>
        /// Uses int.Parse rather than INT, so a missing or non-numeric argument throws here instead
        /// of becoming 0.
        /// </summary>
        public void 캐릭터_설정_신성(string s)               { var a=S(s);  RM.SetHoly(int.Parse(a[0])).Request(OnCommonCallback); }
        public void 캐릭터_설정_기(string s)                 { var a=S(s);  RM.SetKi(CONST<RM_SetData.MODE>(a[0]), a[1]).Request(OnCommonCallback); }
        public void 캐릭터_설정_경험치(string s)             { var a=S(s);  RM.SetExp(CONST<RM_SetData.MODE>(a[0]), a[1]).Request(OnCommonCallback); }
        public void 캐릭터_설정_레벨(string s)               { var a=S(s);  RM.SetLevel(CONST<RM_SetData.MODE>(a[0]), a[1]).Request(OnCommonCallback); }
        public void 캐릭터_설정_HP(string s)                 { var a=S(s);  RM.SetHP(CONST<RM_SetData.MODE>(a[0]), a[1]).Request(OnCommonCallback); }
        public void 캐릭터_설정_모멘텀(string s)             { var a=S(s);  RM.SetMomentum(CONST<RM_SetData.MODE>(a[0]), a[1]).Request(OnCommonCallback); }
        public void 캐릭터_설정_카르마(string s)             { var a=S(s);  RM.SetKarma(CONST<RM_SetData.MODE>(a[0]), a[1]).Request(OnCommonCallback); }
        public void 캐릭터_설정_명성(string s)               { var a=S(s);  RM.SetFame(CONST<RM_SetData.MODE>(a[0]), a[1]).Request(OnCommonCallback); }
        public void 캐릭터_설정_카드인벤(string s)           { var a=S(s);  RM.SetMaxCard(CONST<RM_SetData.MODE>(a[0]), a[1]).Request(OnCommonCallback); }
        public void 캐릭터_설정_트로피(string s)             { var a=S(s);  RM.SetTrophy(CONST<RM_SetData.MODE>(a[0])).Request(OnCommonCallback); }
        public void 캐릭터_읽기_현재도우미()                 { RM.GetHelperInfo().Request(OnCommonCallback); }

        /// <summary>
        /// INT passes 0 as the fallback to xConvert, so a blank argument is sent as 0.
        /// </summary>
        public void 업적_완료(string s) { var a=S(s); RM.SetAchievement(INT(a[0])).Request(OnCommonCallback); }
        public void 도감_완료(string s) { var a=S(s); RM.SetCollection(INT(a[0])).Request(OnCommonCallback); }
        public void 콜랙션코인_완료(string s) { var a=S(s); RM.SetCollectionCoin(a[0]).Request(OnCommonCallback); }
        public void 퀘스트_완료(string s) { var a=S(s); RM.CompleteQuest(a[0]).Request(OnCommonCallback); }

        public void 레벨업_달성()            { RM.LevelUp().Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Card.
        public void 카드_리스트()                            { RM.GetCardList(0L).Request(OnCommonCallback); }
        public void 카드_추가(string s)                      { var a=S(s);  RM.AddCard(a[0], a[1]).Request(OnCommonCallback); }
        /// <summary>
        /// Cards are named by their position in DB_Character.O.Cards, not by key. IDX maps position
        /// a[0] to the key stored there; for example, "2" picks the key of the third entry.
        /// </summary>
        public void 카드_삭제(string s)                      { var a=S(s);  RM.DelCard(IDX(DB_Character.O.Cards, a[0])).Request(OnCommonCallback); }
        /// <summary>
        /// Passing null instead of a key is the only difference from 카드_삭제.
        /// </summary>
        public void 카드_모두삭제()                          { RM.DelCard(null).Request(OnCommonCallback); }
        /// <summary>
        /// The mode comes from a[0] by constant name, the card from position a[1], and a[2] is
        /// passed unchanged.
        /// </summary>
        public void 카드_설정_레벨(string s)                 { var a=S(s);  RM.SetCardLevel(CONST<RM_SetData.MODE>(a[0]), IDX(DB_Character.O.Cards, a[1]), a[2]).Request(OnCommonCallback); }
        public void 카드_설정_속성(string s)                 { var a=S(s);  RM.SetCardAttrib(IDX(DB_Character.O.Cards, a[0]), a[1], a[2], a[3]).Request(OnCommonCallback); }
        public void 카드_판매(string s)                      { var a=S(s);  RM.SellCard(new long[] { IDX(DB_Character.O.Cards, a[0]) }).Request(OnCommonCallback); }
        /// <summary>
        /// The materials are taken from a[2], split on '/', and sent as strings without any
        /// position lookup.
        /// </summary>
        public void 카드_강화(string s)                      { var a=S(s);  RM.EnchantCard(IDX(DB_Character.O.Cards, a[0]), a[2].Split('/')).Request(OnCommonCallback); }
        /// <summary>
        /// The target card is found by position. The card it evolves with is found by its ID field
        /// through ID2CARD, and only that card's Idx is sent.
        /// </summary>
        public void 카드_진화_카드로(string s)               { var a=S(s);  RM.EvolutionCardByCard(IDX(DB_Character.O.Cards, a[0]), ID2CARD(a[1]).Idx).Request(OnCommonCallback); }
        /// <summary>
        /// The item is always the one whose ID field matches the fixed string, whatever the
        /// arguments say.
        /// </summary>
        public void 카드_진화_아이템으로(string s)           { var a=S(s);  RM.EvolutionCardByItem(IDX(DB_Character.O.Cards, a[0]), ID2ITEM("1080001").Idx).Request(OnCommonCallback); }
        public void 카드_진화_재료로(string s)               { var a=S(s);  RM.EvolutionCardByMtrl(IDX(DB_Character.O.Cards, a[0])).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Item.
        public void 아이템_리스트()                          { RM.GetItemList().Request(OnCommonCallback); }
        public void 아이템_추가(string s)                    { var a=S(s);  RM.AddItem(a[0], a[1], null).Request(OnCommonCallback); }
        /// <summary>
        /// Adds quantity a[1] of every item whose MaterialType equals a[0], all in one request.
        /// Each AddItem call receives the previous call's result, and only the last result is
        /// requested.
        /// </summary>
        public void 아이템_추가_재료타입(string s)
        {
            var      a     = S(s);
            var      p0    = xConvert.ToInt32(a[0], 0);
            var      tbl   = CT_ItemInfos.I.Finds<CT_ItemInfos.Row>("MaterialType", p0);
            RM_SetData sdat  = null;
            foreach(var e in tbl) sdat = RM.AddItem(e.ItemlID, a[1], sdat);
            // When no rows match, the loop leaves sdat null. This AddItem call still builds a
            // request, so a callback arrives and the script moves on.
            if(sdat == null)      sdat = RM.AddItem(0,         0    , null);
            sdat.Request(OnCommonCallback);
        }
        public void 아이템_삭제(string s)                    { var a=S(s);  RM.DelItem(IDX(DB_Character.O.Items, a[0])).Request(OnCommonCallback); }
        public void 아이템_모두삭제()                        { RM.DelItem(null).Request(OnCommonCallback); }
        /// <summary>
        /// The mode is resolved by name from a[0] and the item by position from a[1].
        /// </summary>
        public void 아이템_설정_수량(string s)               { var a=S(s);  RM.SetItemCount(CONST<RM_SetData.MODE>(a[0]), IDX(DB_Character.O.Items, a[1]), a[2]).Request(OnCommonCallback); }
        public void 아이템_사용(string s)                    { var a=S(s);  RM.UseItem(a[0], a[1]).Request(OnCommonCallback); }
        public void 아이템_판매(string s)                    { var a=S(s);  RM.SellItem(a[0], a[1]).Request(OnCommonCallback); }
        public void 아이템_장착(string s)                    { var a=S(s);  RM.EquipItem(a[0], a[1]).Request(OnCommonCallback); }
        public void 아이템_장착해제(string s)                { var a=S(s);  RM.UnequipItem(a[0]).Request(OnCommonCallback); }
        public void 콜렉션코인_얻기()                        { RM.GetCollectionCoin("ALL").Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Deck.
        public void 덱_리스트()                              { RM.GetDeckList(DB_Account.I.MID).Request(OnCommonCallback); }
        public void 덱_설정(string s)
        {
            // a[0] is the deck number, and a[2] lists card positions separated by '/'.
            var      a     = S(s);
            var      c     = a[2].Split('/');
            var      id    = new long[c.Length];
                     // Each position is turned into a card key through IDX.
                     for(int i=0; i<id.Length; i++) id[i] = IDX(DB_Character.O.Cards, c[i]);
            var      k     = 0;
            var      attr  = new RO_Deck.Attributes(string.Empty);
                     // Slots are filled in this fixed order, and every slot past the end of the
                     // list gets 0. For example, "0/4/7" fills Elemental, Artifact and Leader from
                     // the cards at positions 0, 4 and 7, and leaves all eight Main and Sub slots
                     // at 0.
                     attr.Elemental = (id.Length <= k) ? 0 : id[k]; k++;
                     attr.Artifact  = (id.Length <= k) ? 0 : id[k]; k++;
                     attr.Leader    = (id.Length <= k) ? 0 : id[k]; k++;
                     attr.Main1     = (id.Length <= k) ? 0 : id[k]; k++;
                     attr.Main2     = (id.Length <= k) ? 0 : id[k]; k++;
                     attr.Main3     = (id.Length <= k) ? 0 : id[k]; k++;
                     attr.Main4     = (id.Length <= k) ? 0 : id[k]; k++;
                     attr.Sub1      = (id.Length <= k) ? 0 : id[k]; k++;
                     attr.Sub2      = (id.Length <= k) ? 0 : id[k]; k++;
                     attr.Sub3      = (id.Length <= k) ? 0 : id[k]; k++;
                     attr.Sub4      = (id.Length <= k) ? 0 : id[k]; k++;
                     // RO_Deck.SetCost is applied to attr before it goes into the request.
                     RO_Deck.SetCost(attr, 0L);
            RM.SetDeck(INT(a[0]), 1, attr).Request(OnCommonCallback);
        }
        public void 덱_삭제(string s)                        { var a=S(s);  RM.DelDeck(a[0]).Request(OnCommonCallback); }
        public void 덱_모두삭제()                            { RM.DelAllDeck().Request(OnCommonCallback); }
        public void 덱_대표덱_설정(string s)                 { var a=S(s);  RM.SetLeaderDeck(a[0]).Request(OnCommonCallback); }
        public void 덱_전투덱_설정(string s)                 { var a=S(s);  RM.SetBattleDeck(a[0]).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // ArenaDeck.
        public void 아레나덱_얻기()                          { RM.GetArenaDeck().Request(OnCommonCallback); }
        public void 아레나덱_설정(string s)                  { var a=S(s);  RM.SetArenaDeck(a[0], a[1]).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Message.
        public void 메시지_리스트()                          { RM.GetMessageList().Request(OnCommonCallback); }
        /// <summary>
        /// The recipient's MID is looked up in DB_User using a[0].
        /// </summary>
        public void 메시지_전송(string s)                    { var a=S(s);  RM.SendUserMail(DB_User.I.GetUser(a[0]).MID, a[1]).Request(OnCommonCallback); }
        /// <summary>
        /// MSG picks the message table for the type named in a[0], and a[1] is a position within
        /// that table.
        /// </summary>
        public void 메시지_읽음(string s)                    { var a=S(s);  RM.ReadMessage(IDX(MSG(a[0]), a[1])).Request(OnCommonCallback); }
        public void 메시지_삭제(string s)                    { var a=S(s);  RM.DelMessage(IDX(MSG(a[0]), a[1])).Request(OnCommonCallback); }
        public void 메시지_수령(string s)                    { var a=S(s);  RM.ReceiptMessageItem(IDX(MSG(a[0]), a[1])).Request(OnCommonCallback); }
        public void 메시지_정보(string s)                    { var a=S(s);  RM.GetMessageInfo(IDX(MSG(a[0]), a[1])).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Event.
        public void 이벤트_모든리스트()                      { RM.GetAllEventList().Request(OnCommonCallback); }
        public void 이벤트_리스트(string s)                  { var a=S(s);  RM.GetEventList(CONST<DB_Event.TYPE>(a[0])).Request(OnCommonCallback); }
        /// <summary>
        /// Like the message steps, a[0] names the event type and a[1] is a position in that type's
        /// table. a[2] is converted with INT.
        /// </summary>
        public void 이벤트_진행설정(string s)                { var a=S(s);  RM.SetEvent(IDX(EVENT(a[0]), a[1]), INT(a[2])).Request(OnCommonCallback); }
        public void 이벤트_정보(string s)                    { var a=S(s);  RM.GetEventInfo(IDX(EVENT(a[0]), a[1])).Request(OnCommonCallback); }
        public void 이벤트_상태(string s)                    { var a=S(s);  RM.GetEventState(IDX(EVENT(a[0]), a[1])).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Coupon.
        public void 쿠폰_사용(string s)                      { var a=S(s);  RM.UseCoupon(a[0]).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Title.
        public void 타이틀_리스트()                          { RM.GetTitleList(DB_Account.I.MID).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Friend.
        public void 친구_리스트()                            { RM.GetFriendList().Request(OnCommonCallback); }
        public void 친구_요청(string s)                      { var a=S(s);  RM.AskFriend(0L, a[0], a[1]).Request(OnCommonCallback); }
        /// <summary>
        /// LONG passes 0 as the fallback to xConvert, so a blank argument is sent as 0.
        /// </summary>
        public void 친구_수락(string s)                      { var a=S(s);  RM.AcceptFriend(new long[] { LONG(a[0]) }).Request(OnCommonCallback); }
        /// <summary>
        /// a[0] is a position in DB_Friend. ROW returns the row as an object, so it is cast here to
        /// read its MID.
        /// </summary>
        public void 친구_삭제(string s)                      { var a=S(s);  RM.DeleteFriend(((DB_BaseFriend.Row)ROW(DB_Friend.I, a[0])).MID.Value, a[1]).Request(OnCommonCallback); }
        public void 친구_도우미(string s)                    { var a=S(s);  RM.UseHelper(((DB_BaseFriend.Row)ROW(DB_Friend.I, a[0])).MID.Value).Request(OnCommonCallback); }
        public void 친구_도우미_리스트()                     { RM.GetHelperList().Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Shop.
        public void 캐시상점_리스트()                        { RM.GetCashShopList().Request(OnCommonCallback); }
        public void 일반상점_리스트()                        { RM.GetItemShopList().Request(OnCommonCallback); }
        public void 패키지상점_리스트()                      { RM.GetBoxShopList().Request(OnCommonCallback); }
        public void 팝업상점_리스트()                        { RM.GetPopShopList().Request(OnCommonCallback); }
        public void 확장상점_리스트()                        { RM.GetPlusOperShopList().Request(OnCommonCallback); }
        /// <summary>
        /// Each purchase looks up the product key by position in that shop's own table.
        /// </summary>
        public void 캐시아이템_구입(string s)                { var a=S(s);  RM.BuyCashItem(IDX(DB_CashShop.I, a[0]), a[1], a[2]).Request(OnCommonCallback); }
        /// <summary>
        /// All four point shops share BuyPointItem. They differ only in the leading number and in
        /// which table resolves the position.
        /// </summary>
        public void 일반아이템_구입(string s)                { var a=S(s);  RM.BuyPointItem(1, IDX(DB_ItemShop.I, a[0])).Request(OnCommonCallback); }
        public void 패키지아이템_구입(string s)              { var a=S(s);  RM.BuyPointItem(2, IDX(DB_BoxShop.I, a[0])).Request(OnCommonCallback); }
        public void 팝업아이템_구입(string s)                { var a=S(s);  RM.BuyPointItem(3, IDX(DB_PopShop.I, a[0])).Request(OnCommonCallback); }
        public void 확장아이템_구입(string s)                { var a=S(s);  RM.BuyPointItem(4, IDX(DB_PlusOperShop.I, a[0])).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Gacha.
        public void 가차_리스트()                            { RM.GetGachaList().Request(OnCommonCallback); }
        /// <summary>
        /// The gacha is chosen by position in DB_Gacha, and a[1] is passed unchanged.
        /// </summary>
        public void 가차_뽑기(string s)                      { var a=S(s);  RM.BuyGacha(IDX(DB_Gacha.I, a[0]), a[1]).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Dungeon.
        public void 던전_리스트()                            { RM.GetDungeonList().Request(OnCommonCallback); }
        public void 던전_리스트_일반()                       { RM.GetGeneralDungeonList().Request(OnCommonCallback); }
        public void 던전_리스트_아레나()                     { RM.GetArenaDungeonList().Request(OnCommonCallback); }
        public void 던전_리스트_요일()                       { RM.GetDayDungeonList().Request(OnCommonCallback); }
        public void 던전_리스트_이벤트()                     { RM.GetEventDungeonList().Request(OnCommonCallback); }
        public void 던전_리스트_아웃포스트()                 { RM.GetOutpostDungeonList().Request(OnCommonCallback); }
        public void 던전_리스트_게릴라()                     { RM.GetGuerillaDungeonList().Request(OnCommonCallback); }
        public void 던전_입장_일반(string s)                 { var a=S(s);  RM.InGeneralDungeon(int.Parse(a[0])).Request(OnCommonCallback); }
        /// <summary>
        /// Both arguments use the throwing Parse methods, so both must be present and numeric.
        /// </summary>
        public void 던전_입장_아레나(string s)               { var a=S(s);  RM.InArenaDungeon(int.Parse(a[0]), long.Parse(a[1])).Request(OnCommonCallback); }
        public void 던전_입장_요일(string s)                 { var a=S(s);  RM.InWeekDailyDungeon(int.Parse(a[0])).Request(OnCommonCallback); }
        public void 던전_입장_이벤트(string s)               { var a=S(s);  RM.InEventDungeon(int.Parse(a[0])).Request(OnCommonCallback); }
        public void 던전_입장_아웃포스트(string s)           { var a=S(s);  RM.InOutpostDungeon(int.Parse(a[0])).Request(OnCommonCallback); }
        public void 던전_입장_게릴라(string s)               { var a=S(s);  RM.InGuerillaDungeon(int.Parse(a[0])).Request(OnCommonCallback); }
        public void 던전_탐험()                              { RM.ExploreDungeon().Request(OnCommonCallback); }
        public void 던전_보상선택(string s)                  { var a=S(s);  RM.SelectDungeonReward(a[0], a[1]).Request(OnCommonCallback); }
        public void 던전_퇴장()                              { RM.OutDungeon().Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Battle.
        public void 전투_정보()                              { RM.GetBattle(0L).Request(OnCommonCallback); }
        /// <summary>
        /// Every argument goes through INT, so missing ones are sent as 0.
        /// </summary>
        public void 전투_시작(string s)                      { var a=S(s);  RM.BattleStart(INT(a[0]), INT(a[1]), INT(a[2]), INT(a[3])).Request(OnCommonCallback); }
        public void 전투_승리(string s)                      { var a=S(s);  RM.BattleWin(INT(a[0]), INT(a[1])).Request(OnCommonCallback); }
        public void 전투_패배(string s)                      { var a=S(s);  RM.BattleLose(INT(a[0]), INT(a[1]), INT(a[2])).Request(OnCommonCallback); }
        public void 전투_회피()                              { RM.BattleAvoid().Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Raid.
        public void 레이드_서버정보()                        { RM.GetRaidServer().Request(OnCommonCallback); }
        /// <summary>
        /// Only a[0] and a[1] come from the script; the last two arguments are fixed.
        /// </summary>
        public void 레이드_리스트(string s)                  { var a=S(s);  RM.GetRaidList(INT(a[0]), a[1], 0, 10).Request(OnCommonCallback); }
        /// <summary>
        /// The raid type is resolved by constant name and cast to string. a[1] lists card
        /// positions, which CARDIDS turns into card IDs.
        /// </summary>
        public void 레이드_생성(string s)                    { var a=S(s);  RM.CreateRaid((string)CONST<DB_RaidInfo.RAID_TYPE>(a[0]), CARDIDS(a[1]), 2).Request(OnCommonCallback); }
        /// <summary>
        /// The four raid-entry steps differ only in which raid table resolves position a[1]. In
        /// each, a[2] lists card positions.
        /// </summary>
        public void 생성한_소셜레이드_입장(string s)         { var a=S(s);  RM.InRaid(a[0], IDX(DB_CreatedSocialRaid.I, a[1]), CARDIDS(a[2])).Request(OnCommonCallback); }
        public void 오픈된_소셜레이드_입장(string s)         { var a=S(s);  RM.InRaid(a[0], IDX(DB_OpenedSocialRaid.I, a[1]), CARDIDS(a[2])).Request(OnCommonCallback); }
        public void 생성한_강림레이드_입장(string s)         { var a=S(s);  RM.InRaid(a[0], IDX(DB_CreatedOutpostRaid.I, a[1]), CARDIDS(a[2])).Request(OnCommonCallback); }
        public void 오픈된_강림레이드_입장(string s)         { var a=S(s);  RM.InRaid(a[0], IDX(DB_OpenedOutpostRaid.I, a[1]), CARDIDS(a[2])).Request(OnCommonCallback); }
        public void 레이드_공격(string s)                    { var a=S(s);  RM.SetRaidAttack(LONG(a[0])).Request(OnCommonCallback); }
        public void 레이드_메시지(string s)                  { var a=S(s);  RM.SetRaidMessage(a[0]).Request(OnCommonCallback); }
        public void 레이드_죽음()                            { RM.SetRaidDeath().Request(OnCommonCallback); }
        public void 레이드_보스힐(string s)                  { var a=S(s);  RM.SetRaidBossHeal(LONG(a[0])).Request(OnCommonCallback); }
        /// <summary>
        /// OutRaid is called without Request or a callback, so nothing in this class advances 다음순번
        /// afterwards.
        /// </summary>
        public void 레이드_퇴장()                            { RM.OutRaid(); }

        //----------------------------------------------------------------------------------------------------
        // Arena - Rank.
        public void 아레나랭킹_내순위()                      { RM.GetArenaMyRank().Request(OnCommonCallback); }
        public void 아레나랭킹_상위리스트()                  { RM.GetArenaTopRankList().Request(OnCommonCallback); }
        public void 아레나랭킹_내주변리스트()                { RM.GetArenaMyRankList().Request(OnCommonCallback); }
        public void 아레나랭킹_등록(string s)                { var a=S(s);  RM.SetArenaRankScore(a[0]).Request(OnCommonCallback); }
        public void 아레나랭킹_보상()                        { RM.GetArenaRankReward().Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // 누적 데이터.
        public void 누적데이터_리스트()                      { RM.GetIntegratedDataList().Request(OnCommonCallback); }
        /// <summary>
        /// a[0] names a DB_IntegratedData constant, resolved through CONST.
        /// </summary>
        public void 누적데이터_읽기(string s)                { var a=S(s);  RM.GetIntegratedData(CONST<DB_IntegratedData>(a[0]), null).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // 기록보관소.
        public void 기록보관소_리스트(string s)              { var a=S(s);  RM.GetArchiveList(new string[] { CONST<DB_Archive>(a[0]).ToString() }).Request(OnCommonCallback); }

        //----------------------------------------------------------------------------------------------------
        // Temp.
        public void 던전찾기(string s)
        {
            var      a     = S(s);
            var      k     = a[0];
            var      v     = a[1];
            // Searches DB_Dungeon by field name a[0] and value a[1], and logs the row only when
            // one is found. No request is sent, so the script does not advance after this step.
            DB_Dungeon.Row d = DB_Dungeon.I.Find<DB_Dungeon.Row>(k, v);
            if(d != null) Log(d);
        }

        //----------------------------------------------------------------------------------------------------
        // Methods.
        protected override void Awake()
        {
            base.Awake();
        }

        void OnEnable()
        {
            Mosframe.xDebug.sDepth = 0;
            // Clears any branch left over from a previous run.
            다음순번_성공 = 0;
            다음순번_실패 = 0;
            // 현재순번 starts one below 다음순번, so the first Update sees them differ and runs the start
            // entry.
            현재순번      = 시작순번 - 1;
            다음순번      = 시작순번;
            // Clamps the end to the last index; for example, 1000 with 20 entries gives 19. The
            // lowered value is stored, so re-enabling the component cannot raise it again.
            종료순번      = Math.Min(종료순번, 명령리스트.Length - 1);

            // Falls back to an xAction on the same GameObject when none was assigned.
            if(액션 == null)
            액션          = GetComponent<xAction>();
        }

        void Start()
        {
        }

        void Update()
        {
            if(액션 == null) return;
            if(명령리스트 == null || 명령리스트.Length == 0) return;
            // A negative position stops the run.
            if(다음순번 < 0) return;
            if(명령리스트.Length <= 다음순번) return;
            // Equal positions mean the last entry has not advanced yet, because its request is
            // pending or it never advances, so nothing runs.
            if(현재순번 == 다음순번) return;
            // Positions past 종료순번 end the run.
            if(종료순번 < 다음순번) return;

            // Recording the position first is what blocks re-execution on later frames until a
            // callback or IF moves 다음순번.
            현재순번 = 다음순번;
            var      e     = 명령리스트[현재순번];
            // An unchecked entry is skipped by stepping 다음순번. The following entry is picked up on
            // the next frame.
            if(e.Check)
            {
                // A checked entry with an empty key returns after 현재순번 was already set, so the
                // script halts at this entry.
                if(string.IsNullOrEmpty(e.Key)) return;
                // The value is passed only when present, so steps without arguments are executed
                // with the key alone.
                if(string.IsNullOrEmpty(e.Value)) 액션.Execute(gameObject, xDebug.ThisClassName(1), e.Key);
                else                              액션.Execute(gameObject, xDebug.ThisClassName(1), e.Key, e.Value);
            }
            else 다음순번++;
        }

        void OnGUI()
        {
            // Nothing is drawn until DB_Result has an instance.
            if(DB_Result.I == null) return;

            // Client and server clocks are shown side by side, using the same formatter.
            GUILayout.Label("Client Time : " + xTime.TimeToStringM(DateTime.Now));
            GUILayout.Label("Server Time : " + xTime.TimeToStringM(DB_Result.I.ServerTime));
            foreach(var e in 충전기리스트)
            {
            }
        }

        // 콜백.
        void OnLoginCallback(RM_Base Base)
        {
            // Only a zero result code continues the login chain.
            var      code  = Base.Method.ResultCode;
            if(code == 0)
            RM.GetMessageList().Request(OnMessageListCallback);
        }

        void OnMessageListCallback(RM_Base Base)
        {
            var      code  = Base.Method.ResultCode;
            // This request uses OnCommonCallback, so it is the point where the login step finally
            // advances the script.
            if(code == 0)
            RM.GetEventList("lobbybanner").Request(OnCommonCallback);
        }

        /// <summary>
        /// Shared completion handler for nearly every step, and the main place where 다음순번 moves
        /// forward.
        /// </summary>
        void OnCommonCallback(RM_Base rm)
        {
            // ResultCode 0 counts as success. Example: after IF "5,9", success jumps to 5 and
            // failure to 9; with no IF, both move to the next position.
            if(rm.Method.ResultCode == 0)
            {
                if(다음순번_성공 != 0) 다음순번 = 다음순번_성공;
                else                   다음순번++;
            }
            else
            {
                if(다음순번_실패 != 0) 다음순번 = 다음순번_실패;
                else                   다음순번++;
            }
            // Both targets are cleared so that a branch applies to one request only.
            다음순번_성공 = 0;
            다음순번_실패 = 0;
        }

        //----------------------------------------------------------------------------------------------------
        // Utility.
        public void IF(string s)
        {
            // IF sends no request, so it advances 다음순번 itself. Its two arguments become the
            // targets used by the following step's callback, and an argument that xConvert turns
            // into 0 means plain advance.
            다음순번++;
            var      a     = S(s);
            다음순번_성공  = xConvert.ToInt32(a[0], 0);
            다음순번_실패  = xConvert.ToInt32(a[1], 0);
        }

        /// <summary>
        /// Splits on sp (comma by default) into an array of at least ten slots, and unused slots
        /// stay null. For example, "3,abc" gives "3", "abc" and eight nulls.
        /// </summary>
        private string[] S(string s, char sp = ',')
        {
            string[] a = s.Split(sp);
            string[] t = new string[Math.Max(a.Length, 10)];
            for(int i=0; i<a.Length; i++)
            {
                t[i] = a[i];
                // The token [EnemyMID], compared ignoring case, is replaced by the MID of the
                // friend row at index 0. When that lookup yields null, the token becomes an empty
                // string.
                if(t[i].Equals("[EnemyMID]", StringComparison.OrdinalIgnoreCase))
                {
                    t[i] = string.Empty;
                    DB_BaseFriend.Row e = (DB_BaseFriend.Row)DB_Friend.I.GetValueByIndex(0);
                    if(e != null) t[i] = (string)e.MID;
                }
            }
            return t;
        }

        private int INT(string s)
        {
            return xConvert.ToInt32(s, 0);
        }

        /// <summary>
        /// Same as INT but for 64-bit values, with 0L as the fallback.
        /// </summary>
        private long LONG(string s)
        {
            return xConvert.ToInt64(s, 0L);
        }

        /// <summary>
        /// Returns object, so callers cast the result or call ToString on it.
        /// </summary>
        private object CONST<T>(string ConstName)
        {
            return ConstValue<T>(ConstName);
        }

        /// <summary>
        /// Script arguments name rows by position. GetKey maps that position, converted with 0 as
        /// the fallback, to the row's key.
        /// </summary>
        private long IDX(xRemoteObjectTable Table, string Index)
        {
            return Table.GetKey(xConvert.ToInt32(Index, 0));
        }

        /// <summary>
        /// Same position-to-key mapping, for the card and item dictionaries.
        /// </summary>
        private long IDX<T>(xIndexDictionary<long, T> Table, string Index)
        {
            return Table.GetKey(xConvert.ToInt32(Index, 0));
        }

        /// <summary>
        /// Resolves a message type by constant name, and uses its string form to pick the matching
        /// message table.
        /// </summary>
        private DB_Message MSG(string ConstName)
        {
            return DB_Message.GetTable(CONST<DB_Message.TYPE>(ConstName).ToString());
        }

        /// <summary>
        /// Resolves an event type by constant name, and uses its string form to pick the matching
        /// event table.
        /// </summary>
        private DB_Event EVENT(string ConstName)
        {
            return DB_Event.GetTable(CONST<DB_Event.TYPE>(ConstName).ToString());
        }

        private object ROW(xRemoteObjectTable Table, string Index)
        {
            // Looks up the row whose key sits at the given position.
            return Table[IDX(Table, Index)];
        }

        private object ROW<T>(xIndexDictionary<long, T> Table, string Index)
        {
            return Table[IDX<T>(Table, Index)];
        }

        /// <summary>
        /// Turns slash-separated card positions into card keys, one per entry, in the same order.
        /// </summary>
        public long[] CARDIDXS(string Indexs)
        {
            string[] s = Indexs.Split('/');
            long[] id  = new long[s.Length];
            for(int i=0; i<id.Length; i++)
            {
                id[i] = IDX<RO_Card>(DB_Character.O.Cards, s[i]);
            }
            return id;
        }

        /// <summary>
        /// Turns slash-separated card positions into the CardID of each card row, cast to int. For
        /// example, "0/2" gives the CardIDs of the first and third cards.
        /// </summary>
        public int[] CARDIDS(string Indexs)
        {
            string[] s = Indexs.Split('/');
            int[] id   = new int[s.Length];
            for(int i=0; i<id.Length; i++)
            {
                id[i] = (int)((RO_Card)ROW<RO_Card>(DB_Character.O.Cards, s[i])).CardID;
            }
            return id;
        }

        public RO_Item ID2ITEM(string ID)
        {
            // Finds an item by matching its ID field against the given string.
            return DB_Character.O.Items.Find("ID", ID);
        }

        public RO_Card ID2CARD(string ID)
        {
            // Finds a card by matching its ID field against the given string.
            return DB_Character.O.Cards.Find("ID", ID);
        }
    }
}
