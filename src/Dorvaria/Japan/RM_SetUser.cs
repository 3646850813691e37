using Mosframe;
using System;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_SetUser : RM_Base
    {
        #region [*) System value/attributes]

        #endregion

        #region [About values...]

        /// <summary>
        /// Singleton instance for RM_SetUser.
        /// </summary>
        public static RM_SetUser I;

        /// <summary>
        /// Name and Attribute are filled from the response and then written into DB_User when the
        /// result code is 0.
        /// </summary>
        public string Name;
        public DB_User.Row.Attributes Attribute;
        #endregion

        #region [Unity events...]

        /// <summary>
        /// Called when the instance is first initialized.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            if (I == null) I = this;
        }

        #endregion

        /// <summary>
        /// 생성자.
        /// </summary>
        /// <returns></returns>
        public RM_SetUser CreateInstance()
        {
            var method = (RM_SetUser)CreateBaseInstance();

            var outobject1 = new xRemoteMethod.OutObjectInfo()
            {
                Object = method.gameObject,
                Component = method.GetType().Name,
                Name = string.Empty,
                KeyName = string.Empty,
                SubName = string.Empty,
                ClearList = false
            };
            method.Method.OutObjects.Add(outobject1);

            return method;
        }

        /// <summary>
        /// 파라메터 셋팅,
        /// </summary>
        /// <param name="Greeting"></param>
        /// <returns></returns>
        public RM_SetUser SetParams(string Greeting)
        {
            // Starts from the cached row for this account, or from a blank row when the account
            // has not been loaded yet.
            var dbuser = (DB_User.Row)DB_User.I.GetValue(DB_Account.I.MID);

            // 로그인했을때 가져오는데 유저정보를 요청하면 요청 형식이 맞지 않아서 별도로 보낸다 --;
            if (dbuser == null)
                dbuser = new DB_User.Row();

            // 그리팅은 null이어도 괜찮다.
            if (!string.IsNullOrEmpty(Greeting))
                dbuser.Attribute.Greeting = Greeting;

            // 대표 카드,집안 마법진,엽장 눈보과 업장 마법진은 넘겨줌
            var pLeaderDeck = RO_Deck.GetLeader();
            // With no leader deck, the attributes are sent as they are stored, apart from any new
            // greeting.
            if (pLeaderDeck != null)
            {
                // GetCard is assumed to find the leader and elemental cards; only the artifact is
                // checked for null.
                dbuser.Attribute.CardID = RO_Card.GetCard(pLeaderDeck.Attribute.Leader).CardID;
                dbuser.Attribute.Level = (int)DB_Character.O.Level.Value;
                dbuser.Attribute.HouseID = (int)DB_Character.O.House.Value;
                dbuser.Attribute.HolyID = (int)RO_Deck.GetLeader().GetHolyID();
                dbuser.Attribute.EID = RO_Card.GetCard(pLeaderDeck.Attribute.Elemental).CardID;
                if (RO_Card.GetCard(pLeaderDeck.Attribute.Artifact) != null)
                    dbuser.Attribute.AID = RO_Card.GetCard(pLeaderDeck.Attribute.Artifact).CardID;
                else
                    dbuser.Attribute.AID = 0;
                dbuser.Attribute.LLevel = (int)RO_Card.GetCard(pLeaderDeck.Attribute.Leader).Level;
                dbuser.Attribute.LRank = RO_Card.GetCard(pLeaderDeck.Attribute.Leader).Attribute.Rank;
                dbuser.Attribute.TitleID = (int)DB_Character.O.Title.Value;
            }

            Method.SetInParam("Name", dbuser.NickName);
            // The attribute block is sent as a string made by its string conversion.
            Method.SetInParam("Attribute", (string)dbuser.Attribute);
            return this;
        }

        /// <summary>
        /// 응답 처리.
        /// </summary>
        /// <param name="Method"></param>
        /// <returns></returns>
        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method)) return true;

            switch (Method.ResultCode)
            {
                case 0: //OpLogged: Okj된 결과 이므로 성공입니다.
                    // Starts from the row for this MID, or from a blank row when none is loaded yet.
                    var user = DB_User.I[DB_Account.I.MID];
                    if (user == null)
                        user = new DB_User.Row();
                    user.NickName = Name;
                    user.Attribute = Attribute;
                    DB_User.I.SetValue(DB_Account.I.MID, user);
                    break;

                case 10001:
                case 10010:
                case 10020:
                    break;
                //
                // 이하 다른 에러는 일단 무시한다.
                //
                case 10215: //LogWarNo:asp로직 결과가 false인 경우.
                    // These codes count as success but leave the local user row unchanged.
                    break;
                case 10213: // 갱신하려고 하는 내용이 마지막 갱신시간과 동일한 경우
                    break;
                default:
                    return false;
            }
            return true;
        }
    }
}
