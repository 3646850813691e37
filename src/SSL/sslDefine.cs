/*
 * Defines shared data shapes and string constants: small value structs for rectangles, sizes,
 * resolutions and popup requests, a serializable movie description, global static mode flags, a
 * download-progress record, and the sslDLC string table from which DLC file names and folder paths
 * are built. sslDLCUnit and sslDLCFolder form an in-memory tree in which each node keeps a
 * reference to its parent and each folder holds an ordered child list. GetPath climbs those parent
 * links to build a relative folder path. Most path constants are computed once, during static
 * initialization, from constants declared before them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using SSL;

namespace SSL
{
    #region struct

    // 렉트
    public struct RECT
    {
        public int top;
        public int left;
        public int right;
        public int bottom;

        /// <summary>
        /// Arguments come in top, left, right, bottom order rather than left-first, so new RECT(0,
        /// 10, 110, 50) sets top 0, left 10, right 110 and bottom 50.
        /// </summary>
        public RECT(int t, int l, int r, int b) { top = t; left = l; right = r; bottom = b; }
    }

    // 뷰잉 게이지 사이즈
    public struct SIZE
    {
        public float x;
        public float y;

        public SIZE(float _x, float _y) { x = _x; y = _y; }
    }

    // 해상도 정보
    public struct RESOLUTION
    {
        public int width;
        public int height;
        public float ratio;

        public RESOLUTION(int x, int y)
        {
            width = x;
            height = y;
            // The ratio is height over width, and both sides are cast to float, so 1920x1080 gives
            // 1080 / 1920 = 0.5625 instead of integer 0. A width of 0 yields Infinity (or NaN when
            // height is also 0) rather than an exception.
            ratio = (float)y / (float)x;
        }
    }

    // sudden popup business logic
    public struct SuddenPopupData
    {
        public eSuddenPopup popupType;
        public int valueID;

        /// <summary>
        /// valueID defaults to 0 when only the popup type is given.
        /// </summary>
        public SuddenPopupData(eSuddenPopup type, int id = 0)
        {
            popupType   =   type;
            valueID     =   id;
        }
    }
    #endregion

    #region Movie

    [Serializable]
    public class MOVIEDATA
    {
        /// <summary>
        /// Each new instance copies the current value of the public static sslDLC.PACK_DLC_GAME,
        /// which is "Game" unless it has been reassigned. Reassigning it later does not change
        /// instances that already exist.
        /// </summary>
        public string            rootpath    = sslDLC.PACK_DLC_GAME;
        public string            moviefile   = string.Empty;
        public UnityEngine.AudioClip soundClip;
        public string            soundData   = string.Empty;
        public bool              isBundle    = false;
        public bool              isSoundTable= false;
        /// <summary>
        /// loop and speed start at 1 and 1.0 unless serialization sets them.
        /// </summary>
        public int               loop        = 1;
        public float             speed       = 1.0f;
    }

    #endregion

    public class sslMode
    {
        // Display Device Dev Mode
        public static eDevMode   modeDev = eDevMode.Device;

        // Debug Mode
        public static eDebugMode modeDebug = eDebugMode.Debug;

        // lock for process start
        public static bool processEnable = false;

        // lock for manager process start
        public static bool processManagerEnable = false;
    }
    
    #region DLC
    #region Class

    // DLC Info
    [Serializable]
    public class sslDownloadInfo
    {
        // update info
        public bool         isError;
        public bool         isErrorConfirm;
        public bool         isSingleFileComplete;
        public int          fileCount;
        public List<string> fileURL                 =   new List<string>();     // 다운로드 URL
        public List<string> fileSave                =   new List<string>();     // 저장경로
        /// <summary>
        /// These are unsigned 32-bit counters, so they cover at most 4,294,967,295 bytes and wrap
        /// around on overflow in unchecked arithmetic.
        /// </summary>
        public uint         downloadByte;
        public uint         downloadTotalByte;
        public XDocument    fileDoc;
        public XElement     fileDocRoot;
        public string       fileDocPath             =   string.Empty;
        public List<XElement> fileXML               =   new List<XElement>();   // Patch_Index.xml 에서 읽힌 XML File List

        // progress Description
        public bool         isProgress              =   true;
        public string       textDesc                =   string.Empty;
        
        // Progress bar size variant
        public bool         isGameDLC;
        public bool         isdownloading;
        public bool         isRewrite               =   true;   // rewrite patch file txt
        public Action       downloadCompleteAction  = null;
        public uint         appversion;
        public uint         packversion;
        public float        percent;                            // 현재 진행 백분율

    }

    public class sslDLC
    {
        /// <summary>
        /// With New = 0, Update = 1 and Delete = 2, Max is 3, which equals the number of real
        /// statuses before it.
        /// </summary>
        public enum eFileStatus
        {
            New,            // 신규
            Update,         // 업데이트
            Delete,         // 삭제
            Max,
        }

        // XML Word

        // ver 1.0
        public static string XML_VERSION = "1.0";
        public static string XML_WORD_PackVersion = "1.0"; // 패키지 버전
        public static string XML_WORD_Build = "GN_Build";
        public static string XML_WORD_Patch = "GN_Patch";
        public static string XML_WORD_Name = "GN_Name";
        public static string XML_WORD_Count = "GN_Count";
        public static string XML_WORD_Path = "GN_Path";
        public static string XML_WORD_BytePlatform = "GN_Platform";
        public static string XML_WORD_Byte = "GN_Byte";
        public static string XML_WORD_ByteAndriod = "GN_Byte_Android";
        public static string XML_WORD_ByteiPhone = "GN_Byte_iPhone";
        public static string XML_WORD_ByteWin32 = "GN_Byte_Win32";
        public static string XML_WORD_ByteWin64 = "GN_Byte_Win64";
        public static string XML_WORD_Status = "GN_Status";
        public static string XML_WORD_Version = "GN_Version";
        public static string XML_WORD_File = "GN_File";
        public static string XML_WORD_Folder = "GN_Folder";
        public static string XML_WORD_Date = "GN_Date";
        public static string XML_WORD_ToUpdate = "GN_ToUpdate";
        public static string XML_WORD_Valid = "GN_Valid";

        // dlc word
        public static string WORD_DLC_UpdateMain    =   "patch_update.xml";             // main index 명칭
        public static string WORD_DLE_UpdateEach    =   "patch_";                       // each index 명칭
        public static string WORD_DLE_UpdateMobile  =   "patch_mobile.xml";             // 모바일용 index xml
        public static string WORD_DLC_EXT           =   ".ssl";                         // DLC 확장자
        public static string WORD_DLC_FOLDER        =   "AssetsBundle";                 // DLC folder
        public static string WORD_DLC_RESOURCE      =   "ReferenceBundle";              // 리소스 각 소스내 folder
        public static string WORD_PREFIX            =   "file://";                      // URL

        // 최상단
        public static string PACK_DLC_ROOT          =   "Packing";

        // intro
        public static string PACK_DLC_INTRO         =   "Intro";

        // game
        public static string PACK_DLC_GAME          =   "Game";

        // path
        public static string PATH_PACKFOLDER        =   String.Format("/{0}/", WORD_DLC_FOLDER);                    // 패킹폴더
        /// <summary>
        /// Static initializers run in textual order, so each String.Format must stay below the
        /// constants it reads; this one yields "Assets/ReferenceBundle/". The fields are not
        /// readonly, so reassigning WORD_DLC_RESOURCE later does not rebuild values that were
        /// already derived from it.
        /// </summary>
        public static string PATH_SRC_ROOT          =   String.Format("Assets/{0}/", WORD_DLC_RESOURCE);            // 소스 최상단

        // root path
        public static string PATH_DLC_ROOT          =   String.Format("{0}/", PACK_DLC_ROOT);

        // string
        public static string WORD_UPDATEFILE        =   "patch_update.txt";
        /// <summary>
        /// This holds the same text as PACK_DLC_ROOT but is a separate field, so changing one does
        /// not change the other.
        /// </summary>
        public static string WORD_DLC_PACK          =   "Packing";


        // 경로
        public static string FILEPATH_INTRO_APK_UPDATE  =   String.Format("{0}/{1}", PACK_DLC_INTRO, WORD_UPDATEFILE);                // apk를 통해서 가지는 intro dlc
        /// <summary>
        /// This evaluates to "Packing/Intro/patch_update.txt", while FILEPATH_INTRO_APK_UPDATE
        /// above is "Intro/patch_update.txt" without the Packing prefix.
        /// </summary>
        public static string FILEPATH_INTRO_DLC_UPDATE  =   String.Format("{0}/{1}/{2}", PACK_DLC_ROOT, PACK_DLC_INTRO, WORD_UPDATEFILE); // dlc 를 통해서 가지는 intro dlc
        public static string PATH_INTRO_DLC_ROOT        =   String.Format("{0}/{1}/", PACK_DLC_ROOT, PACK_DLC_INTRO);                // intro dlc path
        public static string PATH_INTRO_DLC_RESOURCE    =   String.Format("Assets/{0}/{1}/", WORD_DLC_RESOURCE, PACK_DLC_INTRO);    // intro asset source path


        // 경로
        public static string FILEPATH_GAME_APK_UPDATE   =   String.Format("{0}/{1}", PACK_DLC_GAME, WORD_UPDATEFILE);                      // apk를 통해서 가지는 game dlc
        /// <summary>
        /// The game paths follow the same pattern: "Packing/Game/patch_update.txt", with root
        /// "Packing/Game/" and resource path "Assets/ReferenceBundle/Game/".
        /// </summary>
        public static string FILEPATH_GAME_DLC_UPDATE   =   String.Format("{0}/{1}/{2}", PACK_DLC_ROOT, PACK_DLC_GAME, WORD_UPDATEFILE);  // dlc 를 통해서 가지는 game dlc
        public static string PATH_GAME_DLC_ROOT         =   String.Format("{0}/{1}/", PACK_DLC_ROOT, PACK_DLC_GAME);                        // game dlc path
        public static string PATH_GAME_DLC_RESOURCE     =   String.Format("Assets/{0}/{1}/", WORD_DLC_RESOURCE, PACK_DLC_GAME);            // game asset source path

    }


    // DLC xml File Update List
    public class xmlDLCFileInfo
    {
        public uint     xmlUpdateVersion;
        public string   xmlFilename         = string.Empty;
    }

    // DLC XML을 가지는 메모리 클래스
    public class sslDLCUnit
    {
        public string       _name           = string.Empty;
        public string       _ext            = string.Empty;
        /// <summary>
        /// AddChildFile and AddChildFolder set this link, and GetPath follows it upward.
        /// </summary>
        public sslDLCUnit   _parent;
        public bool         _isFile;
        public sslDLC.eFileStatus    _status;
        public int          _count;
        public uint         _version;
        public double       _byte;
    }

    public class sslDLCFolder : sslDLCUnit
    {
        // root
        public bool _folderRoot;

        // child
        public List<sslDLCUnit> Child = new List<sslDLCUnit>();

        // get Full Path
        public string GetPath()
        {
            // The path starts with this folder's name and prepends each ancestor's name until it
            // reaches an ancestor marked _folderRoot (which is excluded) or a parent that is null
            // or not a folder. For Root(_folderRoot) → Game → UI, calling it on UI gives
            // "Game/UI/". The result always ends with "/" and never starts with one; called on the
            // root itself, it returns "Root/".
            string ret = String.Format("{0}/", _name);
            sslDLCFolder folderParent = _parent as sslDLCFolder;

            while (folderParent != null)
            {
                if (folderParent._folderRoot)
                {
                    break;
                }

                ret = String.Format("{0}/{1}", folderParent._name, ret);
                folderParent = folderParent._parent as sslDLCFolder;
            }

            return ret;
        }

        // file txt 검색
        public bool IsFileExist(string filename)
        {
            // Only direct children are scanned, folders with a matching name are skipped, and
            // names are compared with ordinal, case-sensitive equality.
            foreach (var child in Child)
            {
                if (child._isFile && child._name == filename)
                {
                    return true;
                }
            }

            return false;
        }
        
        // file txt 검색 후 return
        public sslDLCUnit GetFileUnit(string filename)
        {
            // Uses the same scan as IsFileExist but returns the first matching file child, or null
            // when none matches.
            foreach (var child in Child)
            {
                if (child._isFile && child._name == filename)
                {
                    return child;
                }
            }

            return null;
        }

        // Child에 Add
        public void AddChildFile(sslDLCUnit file)
        {
            // The parent reference is set before the node is added. There is no duplicate check,
            // and the node is not removed from an earlier parent's Child list, so the same unit
            // can appear in two lists.
            file._parent = this;
            Child.Add(file);
        }

        // Child Folder Add
        public void AddChildFolder(sslDLCUnit folder)
        {
            // Works like AddChildFile. Neither method changes _isFile, so the caller's flag
            // decides whether the lookups treat the node as a file.
            folder._parent = this;
            Child.Add(folder);
        }

        // Child Delete
        public void RemoveChild(sslDLCUnit node)
        {
            // Only the first occurrence is removed, and the removed node's _parent still points to
            // this folder.
            if (Child.Contains(node))
            {
                Child.Remove(node);
            }
        }

        // clear
        public void Clear()
        {
            // Resets this node to an empty folder named "Root". _folderRoot, _parent, _status and
            // _ext are left as they are, and removed children keep their _parent links.
            _isFile = false;
            _name = "Root";
            _count = 0;
            _byte = 0;
            _version = 0;
            Child.Clear();
        }

    }
    #endregion
    #endregion
}
