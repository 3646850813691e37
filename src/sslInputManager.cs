using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using Dorvaria.Japan;

/// <summary>
/// input manager.
/// can, cooltime are control to here.
/// </summary>
public class sslInputManager : sslManager
{
    /// <summary>
    /// Per-button state shared by both dictionaries. A lock-type button is stored as the same
    /// instance in m_Buttons and m_ButtonLocks, so a change made through either lookup is seen by
    /// the other.
    /// </summary>
    public class ButtonInfo
    {
        /// <summary>
        /// 버튼 상태
        /// </summary>
        public SSL.eInputLock TypeLock;
        /// <summary>
        /// 해당 버튼의 응답
        /// </summary>
        public uint RefCount;
        /// <summary>
        /// 딜레이 Check
        /// </summary>
        public float AllowTimeStemp;
        /// <summary>
        /// 버튼이 Press 되었는지
        /// </summary>
        public bool IsPress;
        /// <summary>
        /// OnPress 신호 처리후 변경
        /// </summary>
        public bool IsPressSent;
        /// <summary>
        /// Press 에 대한 허용
        /// </summary>
        public bool AllowClick = true;
    }

    /// <summary>
    /// 버튼 리스트.
    /// </summary>
    protected Dictionary<string, ButtonInfo> m_Buttons;
    /// <summary>
    /// 응답 잠금 버튼 리스트
    /// </summary>
    protected Dictionary<string, ButtonInfo> m_ButtonLocks;

    // 시간 Check Accum. 시간 체크용
    protected float m_CheckTimeAcc;
    // Delay Time.
    protected float m_DelayTimeInterval = 1.0f;
    // Check Time. For Performance.
    protected float m_CheckTimeInterval = 0.1f;

    /// <summary>
    /// Shared button keys. KEY_EVENT gates input while a screen change is running; sslLayoutManager
    /// turns it off when a change starts and back on when it ends.
    /// </summary>
    public static string KEY_DELAY = "INPUT#DELAY";
    public static string KEY_EVENT = "INPUT#EVENT";
    public static string KEY_EVENTDIALOG = "INPUT#EVENTDIALOG";

    /// <summary>
    /// Both dictionaries must exist before Update, RegisterButton or any query runs, because those
    /// methods dereference them without a null check.
    /// </summary>
    public override void Init()
    {
        managerName = "Input";

        m_Buttons = new Dictionary<string, ButtonInfo>();
        m_ButtonLocks = new Dictionary<string, ButtonInfo>();

        isInitialize = true;
    }

    /// <summary>
    /// The dictionaries are set to null, so every method except SetClickAllow will throw if it is
    /// called after Shutdown and before the next Init.
    /// </summary>
    public override void Shutdown()
    {
        m_ButtonLocks.Clear();
        m_Buttons.Clear();

        m_ButtonLocks = null;
        m_Buttons = null;

        isInitialize = false;
    }

    public override IEnumerator DataReady()
    {
        if (isInitializeData == true)
        {
            isInitializeData = true;
        }

        yield return null;
    }

    public override void DataDrop()
    {
        isInitializeData = false;
    }

    /// <summary>
    /// A cool-down is counted down in steps of at least m_CheckTimeInterval, not every frame. The
    /// subtracted amount is the whole accumulated time, so a frame hitch is still fully counted.
    /// </summary>
    protected virtual void Update()
    {
        // The guard checks m_Buttons, not m_ButtonLocks. With no buttons registered the
        // accumulator does not grow, so no backlog builds up.
        if (isInitialize == false || m_Buttons.Count == 0)
        { return; }

        m_CheckTimeAcc += Time.deltaTime;

        if (m_CheckTimeAcc > m_CheckTimeInterval)
        {
            foreach (KeyValuePair<string, ButtonInfo> iter in m_ButtonLocks)
            {
                switch (iter.Value.TypeLock)
                {
                    case SSL.eInputLock.None:
                    case SSL.eInputLock.Managed:
                    default:
                        break;
                    // Only ManagedDelay buttons unlock themselves over time. Event and dialog
                    // locks stay closed until SetClickAllow reopens them.
                    case SSL.eInputLock.ManagedDelay:
                        if (iter.Value.AllowClick == false)
                        {
                            // Example: with AllowTimeStemp at 1.0 and ticks of about 0.1, the
                            // button opens again after roughly ten ticks, about one second.
                            iter.Value.AllowTimeStemp -= m_CheckTimeAcc;
                            if (iter.Value.AllowTimeStemp <= 0.0f)
                            {
                                iter.Value.AllowClick = true;
                                // The timer is reset so the next lock gets a full
                                // m_DelayTimeInterval again.
                                iter.Value.AllowTimeStemp = m_DelayTimeInterval;
                            }
                        }
                        break;
                    case SSL.eInputLock.ManagedEvent:

                        break;
                    case SSL.eInputLock.ManagedEventDialog:
                        break;
                }
            }
            // check the time ends
            m_CheckTimeAcc = 0.0f;
        }
    }

    /// <summary>
    /// 버튼 등록
    /// </summary>
    /// <param name="buttonName">등록 버튼 이름.</param>
    /// <param name="lockstate">등록된 버튼 락</param>
    public void RegisterButton(string buttonName, SSL.eInputLock lockstate = SSL.eInputLock.None)
    {
        // None-type buttons are never tracked, so every query for them returns null.
        if (lockstate == SSL.eInputLock.None)
            return;

        if (m_Buttons.ContainsKey(buttonName) == false)
        {
            ButtonInfo temp = new ButtonInfo();
            temp.IsPressSent = false;
            temp.IsPress = false;
            temp.TypeLock = lockstate;
            temp.RefCount = 1;

            // Only lock types go into m_ButtonLocks. A Managed button is tracked for press state
            // only, and IsAllowClickButton returns null for it.
            if (temp.TypeLock == SSL.eInputLock.ManagedDelay
                || temp.TypeLock == SSL.eInputLock.ManagedEvent
                || temp.TypeLock == SSL.eInputLock.ManagedEventDialog)
            {
                temp.AllowTimeStemp = m_DelayTimeInterval;
                temp.AllowClick = true;

                m_ButtonLocks[buttonName] = temp;
            }

            m_Buttons[buttonName] = temp;
        }
        else
        {
            // A repeat registration raises RefCount only for lock types. The lock type chosen at
            // first registration is kept.
            if (lockstate == SSL.eInputLock.ManagedDelay
                || lockstate == SSL.eInputLock.ManagedEvent
                || lockstate == SSL.eInputLock.ManagedEventDialog)
            {
                m_Buttons[buttonName].RefCount++;
            }
        }
    }

    /// <summary>
    /// 등록된 버튼 해제
    /// </summary>
    /// <param name="buttonName">Button name.</param>
    public void UnregisterButton(string buttonName)
    {
        // The lock entry is removed only when the main entry existed, which keeps the two
        // dictionaries in step.
        if (m_Buttons.ContainsKey(buttonName) == true && m_Buttons.Remove(buttonName) == true)
        {
            if (m_ButtonLocks.ContainsKey(buttonName) == true)
            {
                m_ButtonLocks.Remove(buttonName);
            }
        }
    }

    /// <summary>
    /// Reference-counted release. The button is dropped only when the last registrant disables it.
    /// Its flags are reset first, which matters to any holder of the shared instance.
    /// </summary>
    public void DisableButton(string buttonName)
    {
        if (m_Buttons.ContainsKey(buttonName) == true)
        {
            var info = m_Buttons[buttonName];
            info.RefCount--;
            // RefCount is unsigned. Disabling a Managed button a second time with RefCount already
            // 0 wraps it to uint.MaxValue instead of removing the button.
            if(info.RefCount == 0)
            {
                info.IsPressSent = false;
                info.AllowClick = true;
                UnregisterButton(buttonName);
            }
        }
    }

    /// <summary>
    /// 버튼 이벤트 발생
    /// </summary>
    /// <param name="press">If set to <c>true</c> press.</param>
    /// <param name="buttonName">Button name.</param>
    /// <param name="lockstate">Lockstate.</param>
    public void OnPressEvent(bool press, string buttonName, SSL.eInputLock lockstate = SSL.eInputLock.None)
    {
        // An unknown button pressed with a lock type is auto-registered, so a press can create the
        // entry.
        if (lockstate == SSL.eInputLock.None)
            return;

        if (m_Buttons.ContainsKey(buttonName) == false)
        {
            RegisterButton(buttonName, lockstate);
        }

        ButtonInfo temp = m_Buttons[buttonName];
        temp.IsPress = press;

        // On release the one-shot flag is cleared so the next press fires IsPressButtonDown again.
        if ( temp.IsPress == false)
        {
            temp.IsPressSent = false;
        }
    }

    /// <summary>
    /// 클릭 할수 있는지 여부를 설정합니다. Disable 여부.
    /// </summary>
    /// <param name="allowclick">Allowclick.</param>
    /// <param name="buttonName">Button name.</param>
    public void SetClickAllow(bool allowclick, string buttonName)
    {
        // This is the only method that tolerates a null dictionary, so it stays callable during
        // teardown.
        if ( m_Buttons != null && m_Buttons.ContainsKey(buttonName) == true)
        {
            ButtonInfo temp = m_Buttons[buttonName];
            temp.AllowClick = allowclick;
            // Reopening or closing a button restarts its cool-down at the full interval.
            temp.AllowTimeStemp = m_DelayTimeInterval;
        }
    }

    /// <summary>
    /// 전체 버튼 공통 클릭 허용
    /// </summary>
    public void SetClickAllowAll()
    {
        SetClickAllow(true, sslInputManager.KEY_EVENT);
        SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
    }

    /// <summary>
    /// 해당 버튼을 클릭
    /// 응답을 확인후 event 발생
    /// </summary>
    /// <param name="ButtonName">클릭한 버튼 이름</param>
    /// <returns>The press button.</returns>
    public System.Nullable<bool> IsPressButton(string ButtonName)
    {
        if (m_Buttons.ContainsKey(ButtonName) == true)
        {
            ButtonInfo temp = m_Buttons[ButtonName];
            if (temp.IsPress == true)
            {
                temp.IsPressSent = true;
                return true;
            }
            return false;
        }
        return null;
    }

    /// <summary>
    /// 해당 버튼이 다운되었는지 확인.
    /// 고로 한번만 Down 되었다면 계속 작동하지는 않음.
    /// </summary>
    /// <returns>The pressed button.</returns>
    /// <param name="ButtonName">버튼 이름.</param>
    public System.Nullable<bool> IsPressButtonDown(string ButtonName)
    {
        if (m_Buttons.ContainsKey(ButtonName) == true)
        {
            ButtonInfo temp = m_Buttons[ButtonName];
            if (temp.IsPressSent == false && temp.IsPress == true)
            {
                temp.IsPressSent = true;
                return true;
            }
            return false;
        }
        return null;
    }

    /// <summary>
    /// Lock 해놓은 내용을 전달. 클릭이 가능한지 불가능한지가 나온다.
    /// 그러면서 LOCK ( 클릭을 할수 없는 상태로 ) 되기 떄문에 다시 클ㄹ릭해도 동작하지는 않는다.
    /// </summary>
    /// <returns>The allow click.</returns>
    /// <param name="ButtonName">Button name.</param>
    public System.Nullable<bool> IsAllowClickButton(string ButtonName)
    {
        if (m_ButtonLocks.ContainsKey(ButtonName) == true)
        {
            ButtonInfo temp = m_ButtonLocks[ButtonName];
            if(temp.AllowClick == true)
            {
                temp.AllowClick = false;
                return true;
            }
            return false;
        }
        return null;
    }
}
