using Mosframe;
using SSL;
using UnityEngine;

namespace Dorvaria.Japan
{
    /// <summary>
    /// 로컬 데이타 관리자
    /// </summary>
    public class LocalDataManager : xMonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; later instances leave it pointing at the first.
        /// </summary>
        public static LocalDataManager I;

        public xUnityTestBoolean RemoveAll;
        public xUnityTestBoolean RemoveStory;

        public LocalDataManager()
        {
        }

        protected override void Awake()
        {
            base.Awake();

            if (I == null)
                I = this;
        }

        /// <summary>
        /// [HEADER] 글로벌 헤더
        /// </summary>
        public string GlobalHeader
        {
            // Device-wide prefix, shared by every account on the device; e.g. "Dorvaria." +
            // "ServerID" → "Dorvaria.ServerID".
            get { return string.Format("{0}.", "Dorvaria"); }
        }

        /// <summary>
        /// [HEADER] 기본 헤더
        /// </summary>
        public string BasicHeader
        {
            // Per-account prefix, so settings under it are kept separately for each MID, e.g. MID
            // 54321 → "54321.".
            get { return string.Format("{0}.", DB_Account.I.MID); }
        }

        /// <summary>
        /// [HEADER] 버젼 기반 해더
        /// </summary>
        public string VersionHeader
        {
            // Keys under this prefix change whenever the app version changes, so earlier values
            // become unreachable rather than deleted.
            get { return string.Format("{0}.{1}.", DB_App.I.AppVer, DB_Account.I.MID); }
        }

        /// <summary>
        /// [HEADER] 리소스버젼 기반 해더
        /// </summary>
        public string DLCHeader
        {
            // Reads the stored resource version on every access; before SetDLCVersion has run it
            // contributes nothing before the first dot.
            get { return string.Format("{0}.{1}.", GetDLCVersion(), DB_Account.I.MID); }
        }

        /// <summary>
        /// [HEADER] 시즌 기반 해더
        /// </summary>
        public string SeasonHeader
        {
            // Requires DB_Season.O to be populated; keys change with each season.
            get { return string.Format("{0}.{1}.", DB_Season.O.SeasonID, DB_Account.I.MID); }
        }

        /// <summary>
        /// [HEADER] 컨텐츠 버젼 및 시즌 기반 해더
        /// </summary>
        public string VersionSeasonHeader
        {
            // Combines app version, season and account, e.g. "1.2.0.7.54321.".
            get { return string.Format("{0}.{1}.{2}.", DB_App.I.AppVer, DB_Season.O.SeasonID, DB_Account.I.MID); }
        }

        /// <summary>
        /// [Action]
        /// 로컬 데이타 삭제
        /// </summary>
        public void RemoveAllLocalData()
        {
            // Clears every key for the app, not only those built with the headers below.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 운영자 툴 열림 정보 가져오기
        /// </summary>
        /// <returns>0 인경우 닫힘</returns>
        public int GetOpenAdminTool()
        {
            // Returns 0 when the key was never set, which callers treat as closed.
            return PlayerPrefs.GetInt(GlobalHeader + "AdminTool.Open");
        }

        /// <summary>
        /// [Action]
        /// 운영자 툴 열림 정보 저장
        /// </summary>
        public void SetOpenAdminTool()
        {
            PlayerPrefs.SetInt(GlobalHeader + "AdminTool.Open", 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 운영자 툴 열림 정보 삭제
        /// </summary>
        public void DelOpenAdminTool()
        {
            PlayerPrefs.DeleteKey(GlobalHeader + "AdminTool.Open");
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스 서버 ID 읽기
        /// </summary>
        /// <returns>0이면 서버ID가 없음</returns>
        public int GetServerID()
        {
            // Unset reads as 0, meaning no server has been chosen.
            return PlayerPrefs.GetInt(GlobalHeader + "ServerID");
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에 서버 ID 저장
        /// </summary>
        /// <param name="ServerID">다바이스에 저장할 서버 ID</param>
        public void SetServerID(int ServerID)
        {
            PlayerPrefs.SetInt(GlobalHeader + "ServerID", ServerID);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에서 서버 ID 삭제
        /// </summary>
        public void DelServerID()
        {
            PlayerPrefs.DeleteKey(GlobalHeader + "ServerID");
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에 로그인 타입 저장
        /// </summary>
        /// <param name="logintype">로그인 타입</param>
        public void SetLoginType(eLoginType logintype)
        {
            PlayerPrefs.SetInt(GlobalHeader + "LoginType", (int) logintype);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에 로그인 타입 읽어오기
        /// </summary>
        /// <returns>로그인 타입</returns>
        public eLoginType GetLoginType()
        {
            // An unset key casts 0 to eLoginType, so the enum's zero member doubles as "not
            // stored".
            return (eLoginType) PlayerPrefs.GetInt(GlobalHeader + "LoginType");
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에 계정 타입 저장
        /// </summary>
        /// <param name="type">계정 타입</param>
        public void SetAccountType(DB_Account.ACCOUNT_TYPE type)
        {
            PlayerPrefs.SetInt(GlobalHeader + "AccountType", (int) type);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에 계정 타입 읽어오기
        /// </summary>
        /// <returns>계정 타입</returns>
        public DB_Account.ACCOUNT_TYPE GetAccountType()
        {
            // Same rule as GetLoginType: unset reads as the zero enum member.
            return (DB_Account.ACCOUNT_TYPE) PlayerPrefs.GetInt(GlobalHeader + "AccountType");
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에 계정 ID 저장
        /// </summary>
        /// <param name="accountId">계정 ID</param>
        public void SetAccountID(string accountId)
        {
            PlayerPrefs.SetString(GlobalHeader + "AccountID", accountId);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에 계정 ID 읽기
        /// </summary>
        /// <returns>계정 ID</returns>
        public string GetAccountID()
        {
            return PlayerPrefs.GetString(GlobalHeader + "AccountID", string.Empty);
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에 계정 ID,로그인타입,계정타입 삭제
        /// </summary>
        public void DelAccount()
        {
            // Only the three login keys go; ServerID and Language stay.
            PlayerPrefs.DeleteKey(GlobalHeader + "LoginType");
            PlayerPrefs.DeleteKey(GlobalHeader + "AccountType");
            PlayerPrefs.DeleteKey(GlobalHeader + "AccountID");
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에 언어설정 저장하기
        /// </summary>
        /// <param name="Language">언어</param>
        public void SetLanguage(Def.LANGUAGE Language)
        {
            PlayerPrefs.SetInt(GlobalHeader + "Language", (int) Language);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에 언어설정 읽기
        /// </summary>
        /// <returns>언어</returns>
        public Def.LANGUAGE GetLanguage()
        {
            // Unset reads as the zero LANGUAGE member, so an explicit choice of that member cannot
            // be told apart from no choice.
            return (Def.LANGUAGE) PlayerPrefs.GetInt(GlobalHeader + "Language");
        }

        /// <summary>
        /// [Action]
        /// 로컬 다바이스에 설정되어있는 언어설정 삭제
        /// </summary>
        public void DelLanguage()
        {
            PlayerPrefs.DeleteKey(GlobalHeader + "Language");
            PlayerPrefs.Save();
        }

        public string GetDLCVersion()
        {
            return PlayerPrefs.GetString(GlobalHeader + "DLCVersion");
        }

        public void SetDLCVersion(string version)
        {
            // Any change of resource version wipes every stored preference, login, server,
            // language and guide keys included, before the new version is recorded, so callers
            // must expect a device reset here.
            if (!GetDLCVersion().Equals(version))
            {
                PlayerPrefs.DeleteAll();
            }

            // Written after the wipe so the new version survives it; no Save call follows, so it
            // persists only when Unity or a later Save flushes preferences.
            PlayerPrefs.SetString(GlobalHeader + "DLCVersion", version);
        }

        public void SetArenaLog(string log)
        {
            PlayerPrefs.SetString(GlobalHeader + "ArenaLog", log);
            PlayerPrefs.Save();
        }

        public string GetArenaLog()
        {
            return PlayerPrefs.GetString(GlobalHeader + "ArenaLog", string.Empty);
        }

        /// <summary>
        /// [Action]
        /// 스타트 무비 열람 여부 가져오기
        /// </summary>
        /// <returns>TRUE:열람됨, FALSE:비열람됨</returns>
        public bool IsOpenedStartMovie()
        {
            // Only the exact value 1 counts as seen; unset reads as 0.
            return PlayerPrefs.GetInt(GlobalHeader + "StartMovie.IsOpened") == 1;
        }

        /// <summary>
        /// [Action]
        /// 스타트 무비 열람됨 마킹하기
        /// </summary>
        public void SetOpenedStartMovie()
        {
            PlayerPrefs.SetInt(GlobalHeader + "StartMovie.IsOpened", 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 메인 무비 열람 여부 가져오기
        /// </summary>
        /// <returns>TRUE:열람됨, FALSE:비열람됨</returns>
        public bool IsOpenedMainMovie()
        {
            return PlayerPrefs.GetInt(GlobalHeader + "MainMovie.IsOpened") == 1;
        }

        /// <summary>
        /// [Action]
        /// 메인 무비 열람됨 마킹하기
        /// </summary>
        public void SetOpenedMainMovie()
        {
            PlayerPrefs.SetInt(GlobalHeader + "MainMovie.IsOpened", 1);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 팝업 공지 열람 여부 가져오기
        /// </summary>
        /// <returns>저장된 열람 날짜</returns>
        public string IsPopupNoticeToday()
        {
            // Returns the stored date string, not a flag; callers compare it with today
            // themselves.
            return PlayerPrefs.GetString(BasicHeader + "PopupNotice.IsOpened");
        }

        /// <summary>
        /// [Action]
        /// 팝업 공지 열람 저장하기
        /// </summary>
        public void SetPopupNoticeToday(string today)
        {
            PlayerPrefs.SetString(BasicHeader + "PopupNotice.IsOpened", today);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 배너 공지 열람 여부 가져오기
        /// </summary>
        /// <returns>TRUE:열람됨, FALSE:비열람됨</returns>
        public bool IsOpenedTodayNoticeBanner()
        {
            // Compared by formatted server date, so the banner reappears when the server day rolls
            // over, independent of device clock.
            return PlayerPrefs.GetString(BasicHeader + "TodayNoticeBanner.OpenedDate") ==
                   xTime.DateToString(DB_Result.I.ServerTime);
        }

        /// <summary>
        /// [Action]
        /// 배너 공지 열람 저장하기
        /// </summary>
        public void SetOpenedTodayNoticeBanner()
        {
            PlayerPrefs.SetString(BasicHeader + "TodayNoticeBanner.OpenedDate",
                xTime.DateToString(DB_Result.I.ServerTime));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 배너 공지 열인 안함 저장하기
        /// </summary>
        public void SetNoticTodayCheckOn()
        {
            // Stores the same date as SetOpenedTodayNoticeBanner, so checking "hide today" and
            // viewing the banner have identical effect.
            PlayerPrefs.SetString(BasicHeader + "TodayNoticeBanner.OpenedDate",
                xTime.DateToString(DB_Result.I.ServerTime));
            PlayerPrefs.Save();
        }

        // <summary>
        // [Action]
        // 배너 공지 열인 안함 삭제하기
        // </summary>
        public void SetNoticTodayCheckOff()
        {
            // Any value unequal to today's formatted date makes the banner count as unseen again.
            PlayerPrefs.SetString(BasicHeader + "TodayNoticeBanner.OpenedDate", string.Empty);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 가이드 열림 여부 가져오기
        /// </summary>
        /// <returns>TRUE:열림, FALSE:닫힘</returns>
        public bool IsOpenedGuide(eLayOutInst layout)
        {
            // Inverted flag: 0 or unset means the guide should still show; 1 means it was
            // dismissed.
            return PlayerPrefs.GetInt(GlobalHeader + layout, 0) == 0;
        }

        /// <summary>
        /// [Action]
        /// 가이드 열림 다시보지않기
        /// </summary>
        public void SetGuide()
        {
            // Marks every layout from None up to but excluding Max as dismissed; no Save follows,
            // so these writes are flushed later by Unity.
            for (eLayOutInst i = eLayOutInst.None; i < eLayOutInst.Max; i++)
            {
                PlayerPrefs.SetInt(GlobalHeader + i.ToString(), 1);
            }
        }

        /// <summary>
        /// [Action]
        /// 가이드 열림 보기
        /// </summary>
        public void DelGuideKey(eLayOutInst layout)
        {
            // Removing the key restores the default 0, so the guide shows again; no Save follows.
            PlayerPrefs.DeleteKey(GlobalHeader + layout);
        }

        /// <summary>
        /// [Action]
        /// 카드 진형 편성 창을 열었을 때 정렬 설정값을 가져옵니다.
        /// </summary>
        public CardSort GetCardSortOption()
        {
            // Stored per account; unset reads as the zero CardSort member.
            return (CardSort) PlayerPrefs.GetInt(BasicHeader + "CardSortOption", 0);
        }

        /// <summary>
        /// [Action]
        /// 정렬 설정값을 저장합니다.
        /// </summary>
        public void SetCardSortOption(CardSort Option)
        {
            PlayerPrefs.SetInt(BasicHeader + "CardSortOption", (int) Option);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// [Action]
        /// 전투 카메라 타입을 가져옴. 0=Default 1=Zoom
        /// </summary>
        public int GetBattleCameraType()
        {
            // 0 is the default camera, 1 zoom; other values are stored unchecked.
            return PlayerPrefs.GetInt(BasicHeader + "BattleCameraType", 0);
        }

        /// <summary>
        /// [Action]
        /// 전투 카메라 타입을 저장. 0=Default 1=Zoom
        /// </summary>
        public void SetBattleCameraType(int type)
        {
            PlayerPrefs.SetInt(BasicHeader + "BattleCameraType", type);
            PlayerPrefs.Save();
        }

        public string GetDLCHeader()
        {
            return PlayerPrefs.GetString(BasicHeader + "DLCHeader", string.Empty);
        }

        public void SetDLCHeader(string dlcHeader)
        {
            PlayerPrefs.SetString(BasicHeader + "DLCHeader", dlcHeader);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reward lists are stored as "&lt;DLCHeader&gt;:&lt;list&gt;" under a key built from the
        /// header cached at first use, so entries written under an older resource version can be
        /// found and removed.
        /// </summary>
        public string GetDungeonRewardList(long dungeonIdx)
        {
            // The cached header is fixed when first needed; the live DLCHeader property changes
            // whenever the resource version or account changes.
            var dlcHeader = GetDLCHeader();
            if (string.IsNullOrEmpty(dlcHeader))
            {
                SetDLCHeader(DLCHeader);
                dlcHeader = GetDLCHeader();
            }

            var result = PlayerPrefs.GetString(dlcHeader + "DungeonRewardList " + dungeonIdx, string.Empty);
            // Only the first colon separates the header from the list; a list that itself contains
            // a colon keeps just its first segment in infoStrings[1].
            var infoStrings = result.Split(':');
            if (infoStrings.Length >= 2)
            {
                var beforeHeader = infoStrings[0];
                // A stored header that differs from the current one marks the entry as stale: the
                // old-versioned key is deleted and the cache moves to the current header, but the
                // old list is still returned once.
                if (!DLCHeader.Equals(beforeHeader))
                {
                    // Rebuilds the key prefix as DLCHeader would have produced it, e.g. stored
                    // "3.12.54321." → prefix "3.12..54321." only when the stored value already
                    // held the account part; the key deleted is the one matching that rebuilt
                    // prefix.
                    var dlcHeaderTmp = string.Format("{0}.{1}.", beforeHeader, DB_Account.I.MID);
                    PlayerPrefs.DeleteKey(dlcHeaderTmp + "DungeonRewardList " + dungeonIdx);
                    SetDLCHeader(DLCHeader);
                }

                return infoStrings[1];
            }

            // Missing or malformed entries (no colon) read as an empty list.
            return string.Empty;
        }

        public void SetDungeonRewardList(long dungeonIdx, string rewardList)
        {
            // The key uses the cached header while the value records the current one, which is
            // what lets GetDungeonRewardList detect a version change later.
            PlayerPrefs.SetString(GetDLCHeader() + "DungeonRewardList " + dungeonIdx, DLCHeader + ":" + rewardList);
            PlayerPrefs.Save();
        }

        public void DelDungeonRewardList(long dungeonIdx)
        {
            PlayerPrefs.DeleteKey(GetDLCHeader() + "DungeonRewardList " + dungeonIdx);
            PlayerPrefs.Save();
        }
        
        #region Story 전용 메소드
        
        /// <summary>
        /// [Action]
        /// Story Motion 을 처음 열었는지 읽어오기
        /// </summary>
        /// <param name="StoryID">동화 ID</param>
        /// <returns>TRUE:처음임, FALSE:이전에 읽음</returns>
        public bool IsOpenedStory(int StoryID)
        {
            var keyName = BasicHeader + "OpenedStory.StoryID." + StoryID;
            var val = PlayerPrefs.GetInt(keyName);
            // Logs key and value in yellow on every lookup.
            Log(new object[] { xUnityTag.FontColor(new { keyName, val }, "#ffff00ff") });
            return val == 1;
        }

        /// <summary>
        /// [Action]
        /// Story Motion 읽음 열림 마킹하기
        /// </summary>
        /// <param name="StoryID">동화 ID</param>
        public void SetOpenedStory(int StoryID)
        {
            PlayerPrefs.SetInt(BasicHeader + "OpenedStory.StoryID." + StoryID, 1);
            PlayerPrefs.Save();
        }

        #endregion
        
        // <summary>
        // [Action]
        // 각 분류에 자동선택에 선택된 옵션 불러오기
        // </summary>
        // <param name="type">카드 자동선택 타입(엔챈트, 판매, 진화)</param>
        // <param name="item">다바이스에 저장한 선택 한 옵션</param>
        // <returns>옵션</returns>
        public int GetAutoSelectOption(CardAutoSelect.AutoSelectType type, CardAutoSelect.eAutoSelectItem item)
        {
            // Defaults differ by item: unset Enchant items Duende, RoyalDuende and GrandDuende and
            // Sale items Krena, SilverKrena and GoldKrena read as checked (1), all others as
            // unchecked (0).
            switch (type)
            {
                case CardAutoSelect.AutoSelectType.Enchant:
                    var result1 = 0;

                    if (item == CardAutoSelect.eAutoSelectItem.Duende ||
                        item == CardAutoSelect.eAutoSelectItem.RoyalDuende ||
                        item == CardAutoSelect.eAutoSelectItem.GrandDuende)
                    {
                        result1 = PlayerPrefs.GetInt(BasicHeader + "SelectType" + type + "SelectItem" + item, 1);
                    }
                    else
                        result1 = PlayerPrefs.GetInt(BasicHeader + "SelectType" + type + "SelectItem" + item, 0);

                    return result1;
                case CardAutoSelect.AutoSelectType.Sale:
                    var result2 = 0;

                    if (item == CardAutoSelect.eAutoSelectItem.Krena ||
                        item == CardAutoSelect.eAutoSelectItem.SilverKrena ||
                        item == CardAutoSelect.eAutoSelectItem.GoldKrena)
                    {
                        result2 = PlayerPrefs.GetInt(BasicHeader + "SelectType" + type + "SelectItem" + item, 1);
                    }
                    else
                        result2 = PlayerPrefs.GetInt(BasicHeader + "SelectType" + type + "SelectItem" + item, 0);

                    return result2;
                // Evolution has no stored options and always reads 0.
                case CardAutoSelect.AutoSelectType.Evolution:
                    break;
            }

            return 0;
        }

        // <summary>
        // [Action]
        // 선택한 옵션 로컬에 저장하기
        // </summary>
        // <param name="type">카드 자동선택 타입(엔챈트, 판매, 진화)</param>
        // <param name="item">선택한 옵션하기</param>
        // <param name="value">채크/채크해제 (0,1)</param>
        public void SetAutoSelectOption(CardAutoSelect.AutoSelectType type, CardAutoSelect.eAutoSelectItem item,
            int value)
        {
            // The key pairs type and item names, e.g. "54321.SelectTypeEnchantSelectItemDuende",
            // so renaming either enum member orphans saved choices.
            PlayerPrefs.SetInt(BasicHeader + "SelectType" + type + "SelectItem" + item, value);
            PlayerPrefs.Save();
        }
    }
}
