/*
 * Admin panel for switching the client's language and server host, or for opening the console.
 * Open fills both popup lists once and selects the saved values. OnClickChange writes each changed
 * choice to LocalDataManager and, if anything changed, shows a prompt whose OK quits the app.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    [RequireComponent(typeof(UIPanel))]
    public class AdminTool : xUIView
    {
        public static AdminTool I;
        public UISprite uiDialog = null;
        public UISprite uiTitleBar = null;
        public UIPopupList uiLanguage = null;
        public UIPopupList uiServer = null;

        protected override void Awake()
        {
            if(I == null) I = this;

            base.Awake();
        }

        void Start()
        {
            // The flag that RM_GetAdmin keeps for an admin account opens the tool on the next start.
            if (LocalDataManager.I.GetOpenAdminTool() == 1) Open();
        }

        /// <summary>
        /// Each frame, if the title bar's world y moves outside the range -1 to 1, the dialog is
        /// put back at local x 0, y -445, keeping its z.
        /// </summary>
        void Update()
        {
            Vector3 TitleBarPos = uiTitleBar.transform.position;
            if (TitleBarPos.y >= 1f || TitleBarPos.y <= -1f)
            {
                uiDialog.transform.localPosition = new Vector3(0, -445f, uiDialog.transform.localPosition.z);
            }
        }

        /// <summary>
        /// Lists are filled only when empty, so repeated opens add no duplicates. The language list
        /// holds every LANGUAGE name in enum order and the server list holds every host key in
        /// Hosts order; OnClickChange depends on that order to turn a selection back into an index.
        /// </summary>
        public void Open()
        {
            if(uiLanguage != null)
            {
                if(uiLanguage.items.Count == 0)
                {
                    for(int i=0; i<xEnum<Def.LANGUAGE>.GetSize(); ++i)
                    {
                        uiLanguage.AddItem(xEnum<Def.LANGUAGE>.GetValue(i).ToString());
                    }
                }
                var alangueage = LocalDataManager.I.GetLanguage();
                uiLanguage.value = alangueage.ToString();
            }

            if (uiServer != null)
            {
                if (uiServer.items.Count == 0)
                {
                    foreach(var adata in UnityHttpConnection.I.Hosts) uiServer.AddItem(adata.Key);
                }

                // Selects the host at HostID, which must be a valid index into Hosts.
                uiServer.value = UnityHttpConnection.I.Hosts[UnityHttpConnection.I.HostID].Key;
            }

            Visible = true;
        }

        public void Close()
        {
            Visible = false;
        }

        public void OnClickConsole()
        {
            if(Console.I != null)
            {
                Console.I.Open();
            }
        }

        /// <summary>
        /// Language is matched by enum name. If no name matches the popup value, the result stays
        /// Unknown and is saved whenever it differs from the current language. The server is
        /// matched by host key and compared with the saved server ID, and an unmatched key keeps
        /// the current ID.
        /// </summary>
        public void OnClickChange()
        {
            bool Changed = false;

            var aCurrentLanguage = LocalDataManager.I.GetLanguage();
            var aChangedLanguage = Def.LANGUAGE.Unknown;

            for(int i=0; i< xEnum<Def.LANGUAGE>.GetSize(); ++i)
            {
                var aLang = xEnum<Def.LANGUAGE>.GetValue(i);
                if(aLang.ToString() == uiLanguage.value) { aChangedLanguage = aLang; break; }
            }

            if(aCurrentLanguage != aChangedLanguage)
            {
                LocalDataManager.I.SetLanguage(aChangedLanguage);
                Changed = true;
            }

            int aCurrentServerID = LocalDataManager.I.GetServerID();
            int aChangedServerID = aCurrentServerID;
            for(int i=0; i<UnityHttpConnection.I.Hosts.Count;++i)
            {
                if(UnityHttpConnection.I.Hosts[i].Key == uiServer.value) { aChangedServerID = i; break; }
            }

            if(aCurrentServerID != aChangedServerID)
            {
                LocalDataManager.I.SetServerID(aChangedServerID);
                Changed = true;
            }

            // Both settings are already saved at this point; the prompt only asks for a restart.
            // The panel closes only when a dialog agent exists.
            if (Changed)
            {
                var aDlg = sslProcess.I.Layer.GetDialogAgent();
                if(aDlg != null)
                {
                    aDlg.StartCoroutine(aDlg.ResultDialog(new sslDialogAgent.MsgInfo()
                    {
                        msg_Title = "AdminTool",
                        msg_Desc = "Restart now.",
                        msg_OK = "Ok",
                        method_OK = ProjectManager.Quit,
                        mNpcType = SSL.eNpcPopupT.NpcPopup_Tina
                    }));
                    Close();
                }
            }
        }
    }
}
