/*
 * Collects log messages into a static list capped at MaxLogSize lines. Each message is also sent
 * to the Unity or iOS native log and appended to a rotating file under persistentDataPath, and the
 * list is shown one page at a time in an NGUI panel. The static Log, LogWarning and LogError
 * methods all go through AddLog. On the thread recorded in Awake, AddLog converts color tags,
 * splits the text into lines of at most LineSize characters, trims the list, and redraws the page
 * through the instance held in I. While the panel is visible, Update keeps the page number and
 * counter in step with auto-scroll.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mosframe;

namespace Dorvaria.Japan
{
    [RequireComponent(typeof(UIPanel))]
    public class Console : xUIView
    {
        /// <summary>
        /// Holds the first Console whose Awake ran; later instances do not replace it, and AddLog
        /// redraws only through this one.
        /// </summary>
        public static Console I;

        /// <summary>
        /// 로그 파일 이름
        /// </summary>
        public static string LogFileName = "Dorvaria";

        /// <summary>
        /// 최대로그 갯수
        /// </summary>
        public static int MaxLogSize = 1000;

        /// <summary>
        /// 라인 크기
        /// </summary>
        public static int LineSize = 200;

        /// <summary>
        /// 로그
        /// </summary>
        public class LogItem
        {
            public LogItem(TYPE Type, string Message) { this.Type = Type; this.Message = Message; }
            /// <summary>
            /// Warnings and errors get an NGUI color-tagged prefix: a Warning "x" becomes
            /// "[ffAA00][W][-] | x", while plain logs come back unchanged. UpdatePage relies on
            /// this through StringBuilder.Append(object).
            /// </summary>
            public override string ToString()
            {
                if (Type == TYPE.Warning)
                    return string.Format("[ffAA00][W][-] | {0}", Message);
                if (Type == TYPE.Error)
                    return string.Format("[ff0000][E][-] | {0}", Message);
                return Message;
            }
            public enum TYPE { Log, Warning, Error }
            public string Message;
            public TYPE Type;
        }

        /// <summary>
        /// 로그DB
        /// </summary>
        static List<LogItem> LogDB = new List<LogItem>();
        /// <summary>
        /// Suffix of the current log file, written as three digits, so index 0 gives
        /// "Dorvaria-000.log"; AddLog only ever increases it.
        /// </summary>
        static int LogFileIndex = 0;

        /// <summary>
        /// 에디터 모드여부
        /// </summary>
        static bool IsEditer = false;

        /// <summary>
        /// 메인 스레드 아이디
        /// </summary>
        static int MainThreadID = 0;

        /// <summary>
        /// 각컴포넌트
        /// </summary>
        public UISprite uiDialog;
        public UISprite uiTitleBar;
        public UIScrollView uiScrollView;
        public UILabel uiDocument;
        public UILabel uiPageNum;
        public UIToggle uiAutoScroll;
        public UISlider uiTransparency;

        /// <summary>
        /// 페이징 관련
        /// </summary>
        public int PageSize = 30;
        /// <summary>
        /// One-based: page n covers LogDB entries (n-1)*PageSize through n*PageSize-1. It becomes 0
        /// when the page count is computed over an empty list.
        /// </summary>
        [xReadOnly] public int PageNum = 1;

        /// <summary>
        /// 초기화
        /// </summary>
        protected override void Awake()
        {
            if (I == null)
                I = this;

            PageNum = 1;
            IsEditer = Application.isEditor;
            // Every .log file in persistentDataPath is deleted at startup, whatever its name, so
            // file writing starts over from empty files.
            foreach (var FileName in Directory.GetFiles(Application.persistentDataPath, "*.log"))
                File.Delete(FileName);
            // AddLog compares the calling thread against this id before it touches the file, LogDB
            // or the UI, so Awake must run before any of that happens.
            MainThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
            base.Awake();
        }
        void Update()
        {
            if (Visible == true)
            {
                if (uiAutoScroll.value == true)
                {
                    // The page count rounds up: 61 lines with PageSize 30 gives ceil(2.03) = 3. An
                    // empty list gives 0.
                    int NewPage = (int)Math.Ceiling((float)LogDB.Count / PageSize);
                    if (PageNum != NewPage)
                    {
                        PageNum = NewPage;
                        UpdatePage();
                    }
                    // Pins the view to the bottom every visible frame while auto-scroll is on.
                    uiScrollView.verticalScrollBar.value = 1;
                }
                int MaxPageNum = (int)Math.Ceiling((float)LogDB.Count / PageSize);
                uiPageNum.text = PageNum.ToString() + "/" + MaxPageNum;
            }
        }

        /// <summary>
        /// 열기
        /// </summary>
        public void Open()
        {
            Visible = true;
            // A zero slider value would make the dialog invisible, so opening forces at least 0.1
            // alpha.
            if (uiTransparency.value == 0)
                uiTransparency.value = 0.1f;
            uiDialog.alpha = uiTransparency.value;
            Vector3 Pos = uiTitleBar.transform.position;
            // If the title bar's world y lies outside -1..1, the dialog is moved back to the
            // origin.
            if (Pos.y >= 1f || Pos.y <= -1f)
                uiDialog.transform.position = Vector3.zero;
            uiDocument.ResizeCollider();
        }

        /// <summary>
        /// 닫기
        /// </summary>
        public void Close()
        {
            Visible = false;
        }

        /// <summary>
        /// 로그
        /// </summary>
        public static void Log(object Message)
        {
            AddLog(LogItem.TYPE.Log, Message);
        }

        /// <summary>
        /// 경고
        /// </summary>
        public static void LogWarning(object Message)
        {
            AddLog(LogItem.TYPE.Warning, Message);
        }

        /// <summary>
        /// 에러
        /// </summary>
        public static void LogError(object Message)
        {
            AddLog(LogItem.TYPE.Error, Message);
        }

        /// <summary>
        /// 이전 페이지
        /// </summary>
        public void PageUp()
        {
            if (uiAutoScroll.value == true)
                return;
            // Moves forward and wraps from the last page to 1; with 3 pages, 3 goes to 1. It does
            // nothing while auto-scroll is on, since Update would keep overriding the page.
            PageNum++;
            int MaxPageNum = (int)Math.Ceiling((float)LogDB.Count / PageSize);
            if (MaxPageNum < PageNum)
                PageNum = 1;
            UpdatePage();
        }

        /// <summary>
        /// 다음 페이지
        /// </summary>
        public void PageDown()
        {
            if (uiAutoScroll.value == true)
                return;
            PageNum--;
            int MaxPageNum = (int)Math.Ceiling((float)LogDB.Count / PageSize);
            // Wraps from page 1 to the last page. With an empty LogDB the last page is 0, so
            // PageNum becomes 0.
            if (PageNum < 1)
                PageNum = MaxPageNum;
            UpdatePage();
        }

        /// <summary>
        /// 확대
        /// </summary>
        public void ZoomIn()
        {
            uiDocument.fontSize += 2;
            // The font size steps by 2 and is clamped to the range 8..20; the collider is resized
            // so scrolling matches the new text size.
            if (uiDocument.fontSize > 20)
                uiDocument.fontSize = 20;
            uiDocument.ResizeCollider();
        }

        /// <summary>
        /// 축소
        /// </summary>
        public void ZoomOut()
        {
            uiDocument.fontSize -= 2;
            if (uiDocument.fontSize < 8)
                uiDocument.fontSize = 8;
            uiDocument.ResizeCollider();
        }

        /// <summary>
        /// 오토스크롤
        /// </summary>
        public void AutoScroll()
        {
            if (uiAutoScroll.value == true)
            {
                // Turning auto-scroll on jumps straight to the last page, using the same
                // rounded-up count as Update.
                PageNum = (int)Math.Ceiling((float)LogDB.Count / PageSize);
                UpdatePage();
            }
        }

        /// <summary>
        /// 투명도 갱신
        /// </summary>
        public void Transparency()
        {
            uiDialog.alpha = uiTransparency.value;
        }

        /// <summary>
        /// 로그 메세지 출력
        /// </summary>
        static void AddLog(LogItem.TYPE Type, object Message)
        {
            // Everything below, including the file and the console list, runs in player builds,
            // and in the editor once IsEditer was set in Awake.
            if (IsEditer == true || Application.isEditor == false)
            {
                // On iOS all three levels go to the same XcodeLog call, so the level is not passed
                // on there; other platforms use the matching Debug method.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    switch (Type)
                    {
                        case LogItem.TYPE.Log: { iOSManager.XcodeLog(Message); } break;
                        case LogItem.TYPE.Warning: { iOSManager.XcodeLog(Message); } break;
                        case LogItem.TYPE.Error: { iOSManager.XcodeLog(Message); } break;
                    }
                }
                else
                {
                    switch (Type)
                    {
                        case LogItem.TYPE.Log: { Debug.Log(Message); } break;
                        case LogItem.TYPE.Warning: { Debug.LogWarning(Message); } break;
                        case LogItem.TYPE.Error: { Debug.LogError(Message); } break;
                    }
                }

                // 메인스레드인 경우 시스템 로그 창에 표시 시도
                if (MainThreadID == System.Threading.Thread.CurrentThread.ManagedThreadId)
                {
                    // 로그파일에서 읽기/ 쓰기 시도
                    string LogFileFullpath = string.Format("{0}/{1}-{2:d3}.log", Application.persistentDataPath, LogFileName, LogFileIndex);

                    // Rotation check, done before appending: while the current file exists and
                    // exceeds 1,048,576 bytes, the index advances. From index 10 up, the file ten
                    // below is deleted first, so leaving 010 removes 000 and opens 011.
                    while (File.Exists(LogFileFullpath) && (new FileInfo(LogFileFullpath).Length > (1024 * 1024)))
                    {
                        // 11 번째 로그 파일 부터 지워버림
                        // 1,024 * 1,024 * 11 = 11.5 메가 바이트
                        if (LogFileIndex >= 10)
                        {
                            // 로그 파일을 저장해 두고 활용 할 수도 있음
                            // - 10 : 10 개 보존
                            string OldLogFileFullpath = string.Format("{0}/{1}-{2:d3}.log", Application.persistentDataPath, LogFileName, LogFileIndex - 10);
                            if (File.Exists(OldLogFileFullpath))
                                File.Delete(OldLogFileFullpath);
                        }
                        LogFileFullpath = string.Format("{0}/{1}-{2:d3}.log", Application.persistentDataPath, LogFileName, ++LogFileIndex);
                    }
                    // The message text is appended exactly as given, with no separator added
                    // between messages.
                    File.AppendAllText(LogFileFullpath, Message.ToString());

                    // Unity color tags become NGUI ones before splitting, so the panel shows
                    // colors but the file keeps the original text.
                    string str = UnityToNGUIString(Message.ToString());
                    foreach (var subStr in str.Split('\n'))
                    {
                        string NewStr = subStr.ToString();
                        // Long lines are cut into LineSize pieces: 450 characters with LineSize
                        // 200 give entries of 200, 200 and 50. Every piece keeps the message type,
                        // so each piece of a warning gets its own [W] prefix.
                        while (NewStr.Length > LineSize)
                        {
                            LogDB.Add(new LogItem(Type, NewStr.Substring(0, LineSize)));
                            NewStr = NewStr.Substring(LineSize);
                        }
                        LogDB.Add(new LogItem(Type, NewStr));
                    }
                    // The list is trimmed before the redraw, so UpdatePage reads indices of the
                    // capped list.
                    UpdateDB();
                    // The redraw happens whether or not the panel is visible, so the text is
                    // current when it opens.
                    if (I != null)
                        I.UpdatePage();
                }
            }
        }

        /// <summary>
        /// 유니티 문서를 NGUI 컬러에 맞게 변환
        /// </summary>
        static string UnityToNGUIString(string UnityString)
        {
            // Only the "#"-hex form maps cleanly: "<color=#ff0000>" becomes "[ff0000]", and each
            // "</color>" becomes "[-]".
            MatchCollection MyCol = Regex.Matches(UnityString, "<color=[^>]*>");
            foreach (Match NowMatch in MyCol)
            {
                string Value = NowMatch.Value.Replace("<color=#", "[");
                Value = Value.Replace(">", "]");
                UnityString = UnityString.Replace(NowMatch.Value, Value);
            }
            UnityString = Regex.Replace(UnityString, "</color>", "[-]");
            return UnityString;
        }

        /// <summary>
        /// 페이지를 갱신한다.
        /// </summary>
        void UpdatePage()
        {
            StringBuilder Builder = new StringBuilder();
            // PageNum 0 is clamped to start at 0. With 65 lines, page 3 starts at 60 and takes
            // min(30, 5) = 5 entries.
            int StartIndex = Math.Max(0, (PageNum - 1) * PageSize);
            int Count = Math.Min(PageSize, LogDB.Count - StartIndex);
            var SubLogDB = LogDB.GetRange(StartIndex, Count);
            if (SubLogDB != null)
            {
                foreach (var dbi in SubLogDB)
                {
                    Builder.Append(dbi);
                    Builder.Append('\n');
                }
            }
            // Each entry is followed by '\n'; resetting the scroll view moves it back to its
            // initial position for the new text.
            uiDocument.text = Builder.ToString();
            uiScrollView.ResetPosition();
        }

        /// <summary>
        /// DB 업데이트
        /// </summary>
        static void UpdateDB()
        {
            // Drops the oldest entries from the front: with MaxLogSize 1000 and 1003 entries, the
            // first 3 go. The Count > 0 test ends the loop if MaxLogSize is negative.
            while (LogDB.Count > 0 && LogDB.Count > MaxLogSize)
                LogDB.RemoveAt(0);
        }
    }
}
