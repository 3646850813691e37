/*
 * Manages patch content: it reads local patch index XML files to decide which per-version patch
 * XMLs to fetch, merges them into a folder/file tree with per-folder file counts and byte totals,
 * and drives the downloads of those XML lists and of asset bundles. Two job objects, downLoadxml
 * and downLoadfile, hold the active download state. Update polls both every frame, downloader
 * callbacks set their completion and error flags, and the shared counters RequestURLCount and
 * FailedURLIndex track which URL to request next and where to resume after a failure. Coroutines
 * wait on these flags, show retry dialogs on network errors and then invoke the caller's
 * completion actions. Init must run before PatchFiles or the update lists are used.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Text;

using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Mosframe;
using SSL;

using Mosframe.AssetBundle;
using Dorvaria.Japan;


/// <summary>
/// SSL Versioc Manager
/// </summary>
public class sslVersionManager : sslManager
{
    /// <summary>
    /// Index of the next entry in the active job's fileURL/fileSave lists to request. The XML and
    /// file continue methods read it as their index, and DownloadXml increments it after each
    /// request.
    /// </summary>
    public int RequestURLCount = 0;

    /// <summary>
    /// Lowest list index whose download failed, kept with Math.Min in both completion callbacks.
    /// OnRetryXML rewinds to it and then resets it to int.MaxValue, so the next failure's Math.Min
    /// picks up the new index.
    /// </summary>
    public int FailedURLIndex = 0;

    public uint workVersion = 0;

    public bool BuildVersionVaild_Intro = true;
    public bool BuildVersionVaild_Game = true;

    /// <summary>
    /// Root folders of the intro and game file trees, built in Init; DLC_CollectionFileList fills
    /// such a tree from patch XMLs.
    /// </summary>
    public sslDLCFolder UpdateList_Intro = null;
    public sslDLCFolder UpdateList_Game = null;
    /// <summary>
    /// Per-pack lists of patch XMLs to process, keyed by the intro and game pack names; Init
    /// creates both keys.
    /// </summary>
    public Dictionary<string, List<xmlDLCFileInfo>> PatchFiles = new Dictionary<string, List<xmlDLCFileInfo>>();

    /// <summary>
    /// Active version-XML download job; while it is null, DownloadXml and XmlDownloadCompleted do
    /// nothing.
    /// </summary>
    private sslDownloadInfo downLoadxml = null;
    /// <summary>
    /// Active file download job, read each frame by DownloadFile and saved by ImmediateDLCInfoSave;
    /// null means no file download is running.
    /// </summary>
    private sslDownloadInfo downLoadfile = null;

    public uint UpdateVersion_Intro = 0;
    public uint UpdateVersion_Game = 0;

    /// <summary>
    /// True while the build-check retry dialog is open; DLC_BuildCheck polls it and
    /// OnRetryBuildCheck clears it.
    /// </summary>
    private bool isOpenErrorDlg = false;

    #region SSL_MANAGER
    // Use this for initialization
    public override void Init()
    {
        // Marks the manager initialized, gives each pack an empty patch list, and creates one root
        // folder per pack named after that pack.
        managerName = "Version";
        xDebug.Log("sslVersionManager.Init");

        this.isInitialize = true;

        this.PatchFiles[sslDLC.PACK_DLC_INTRO] = new List<xmlDLCFileInfo>();
        this.PatchFiles[sslDLC.PACK_DLC_GAME] = new List<xmlDLCFileInfo>();

        this.UpdateList_Intro = new sslDLCFolder();
        this.UpdateList_Intro._name = sslDLC.PACK_DLC_INTRO;
        this.UpdateList_Intro._folderRoot = true;

        this.UpdateList_Game = new sslDLCFolder();
        this.UpdateList_Game._name = sslDLC.PACK_DLC_GAME;
        this.UpdateList_Game._folderRoot = true;
    }
    public override void Shutdown()
    {
        xDebug.Log();

        // Flushes any in-progress download document to disk before the manager is marked
        // uninitialized.
        this.ImmediateDLCInfoSave();
        this.isInitialize = false;
    }
    #endregion

    #region DLC_ETC
    /// <summary>
    /// 네트워크 에러로 인한 종료
    /// </summary>
    public void QuitbyNetworkError()
    {
        // Used as the quit button handler of both network error dialogs.
        sslProcess.I.MsgQuitOK();
    }

    /// <summary>
    /// 즉시 DLC 정보 저장
    /// </summary>
    public void ImmediateDLCInfoSave()
    {
        // Writes the active file job's XML document only when the document and its path are both
        // set. It uses UTF-8 without a byte order mark, so the output carries no leading BOM
        // bytes.
        if (this.downLoadfile != null && this.downLoadfile.fileDoc != null && string.IsNullOrEmpty(this.downLoadfile.fileDocPath) == false)
        {
            using (XmlTextWriter xwrite = new XmlTextWriter(this.downLoadfile.fileDocPath, new UTF8Encoding(false)))
            {
                this.downLoadfile.fileDoc.Save(xwrite);
            }
        }
    }

    /// <summary>
    /// 파일 바이트 사이즈를 사람이 읽기 편하게 변경
    /// </summary>
    public static string GetFile_Size(double byteCount)
    {
        // Picks the largest unit the value reaches, using binary multiples of 1024, and formats
        // with up to two decimals. For example, 1572864 bytes is 1.5 times 1048576, giving "1.5
        // MB". Zero or negative input keeps the initial zero-byte text.
        string size = "0 BT";
        // Giga
        if (byteCount >= 1073741824.0)
            size = String.Format("{0:##.##}", byteCount / 1073741824.0) + " GB";
        // Mega
        else if (byteCount >= 1048576.0)
            size = String.Format("{0:##.##}", byteCount / 1048576.0) + " MB";
        // Kilo
        else if (byteCount >= 1024.0)
            size = String.Format("{0:##.##}", byteCount / 1024.0) + " KB";
        // Bytes
        else if (byteCount > 0 && byteCount < 1024.0)
            size = byteCount.ToString() + " BT";

        return size;
    }

    // 경로로 폴더를 찾아 리턴
    private sslDLCFolder GetUnitFolder(sslDLCFolder node, string path, bool isCreateFolder = true)
    {
        // Walks a '/'-separated path from the given node, one folder level per segment. Empty
        // segments are skipped, so "Data//UI/" resolves the same as "Data/UI" and an empty path
        // returns the node itself.
        if (node == null)
        {
            return null;
        }

        string[] tempPath = path.Split('/');
        sslDLCFolder createNode = node;
        for (int i = 0; i < tempPath.Length; i++)
        {
            if (string.IsNullOrEmpty(tempPath[i]) == false)
            {
                sslDLCFolder folder = null;
                bool isCreateFolder2 = true;

                if (createNode != null)
                {
                    // Only folder children can match a segment; a file with the same name is
                    // passed over.
                    for (int k = 0; k < createNode.Child.Count; k++)
                    {
                        if (createNode.Child[k]._isFile == false && createNode.Child[k]._name == tempPath[i])
                        {
                            isCreateFolder2 = false;
                            folder = createNode.Child[k] as sslDLCFolder;
                            break;
                        }
                    }
                }

                if (isCreateFolder2)
                {
                    // With creation disabled, a missing segment leaves folder null, so every later
                    // level is skipped and the method returns null.
                    if (isCreateFolder)
                    {
                        folder = new sslDLCFolder();
                        folder._isFile = false;
                        folder._name = tempPath[i];
                        createNode.AddChildFile(folder);
                    }
                }

                // Descends one level; the final value of createNode is the folder for the whole
                // path.
                createNode = folder;
            }
        }
        return createNode;
    }

    // xml로 부터 runtimePlatform에 따른 XML_WORD 리턴
    private string GetXMLWordFromRuntimePlatform()
    {
        // Returns the same byte-size attribute name on every platform, so file sizes are always
        // read from that one attribute.
        return sslDLC.XML_WORD_ByteAndriod;
    }
    #endregion

    #region CHECK_VERSION
    /// <summary>
    /// DLC 버전정보 다운로드 Progress 체크
    /// </summary>
    public void XmlDownloadProgressChanged(xUnityHttpDownloader Downloader, object Param)
    {
    }
    /// <summary>
    /// DLC 버전정보 다운로드 컴플릿
    /// </summary>
    public void XmlDownloadCompleted(xUnityHttpDownloader Downloader, object Param)
    {
        // Runs as the downloader's completion callback for version XMLs, under xLock on this
        // manager. A failure records the failing URL's index and sets isError, which DownloadXml
        // turns into a retry dialog. A success raises isSingleFileComplete and counts the file,
        // which lets DownloadXml schedule more requests.
        xLock.Lock(this);
        try
        {
            // 0. 다운로딩중
            if (this.downLoadxml != null)
            {
                // 1. 실패
                if (Downloader.IsSuccess == false)
                {
                    // 1.1
                    for (int i = 0; i < this.downLoadxml.fileURL.Count; i++)
                    {
                        // 1.2
                        if (this.downLoadxml.fileURL[i] == Downloader.Config.RemoteFileName)
                        {
                            // Matches the failed request to its list position by its remote file
                            // name, so a retry can restart from there.
                            this.FailedURLIndex = Math.Min(this.FailedURLIndex, i);
                            break;
                        }
                    }

                    // 1.4 에러상태로 전환
                    this.downLoadxml.isError = true;
                    return;
                }

                // Together these two updates signal DownloadXml on the next frame that another
                // batch may start or that the job is finished.
                this.downLoadxml.isSingleFileComplete = true;
                this.downLoadxml.fileCount++;
            }
        }
        finally
        {
            xLock.Unlock(this, true);
        }
    }

    /// <summary>
    /// DLC 버전정보 다운로드 모두 완료 이벤트
    /// </summary>
    protected void xmlDownloadComplete(sslDownloadInfo downInfo)
    {
        // Called by DownloadXml once fileCount equals the number of files to save. It sets the
        // progress to full and clears isdownloading before the caller's completion action runs.
        if (downInfo.isProgress)
        {
            downInfo.percent = 1;
            downInfo.textDesc = Localization.Get("sslVersionManager5");
        }

        // Clearing this stops DownloadXml from scheduling further requests for this job.
        downInfo.isdownloading = false;

        if (downInfo.downloadCompleteAction != null)
        {
            downInfo.downloadCompleteAction();
        }
    }
    /// <summary>
    /// DLC 버전정보 다운로드 계속 유지하기 (동시 최대 다운로드 지원 없음)
    /// </summary>
    protected void xmlDownloadContinue(sslDownloadInfo downInfo)
    {
        // Starts the request at RequestURLCount; DownloadXml increments that counter after each
        // call, so consecutive calls walk the list in order.
        if (downInfo == null)
            return;

        if (downInfo.isProgress)
        {
            // Progress is files finished over files listed; for example, 3 of 12 gives 0.25, and
            // an empty list counts as complete.
            if (downInfo.fileSave.Count == 0)
            {
                downInfo.percent = 1;
            }
            else
            {
                downInfo.percent = (float)downInfo.fileCount / downInfo.fileSave.Count;
            }
            downInfo.textDesc = Localization.Get("sslVersionManager5");
        }

        int index = RequestURLCount;

        bool isDownload = true;
        long fileLocalSize = 0;

        string filepath = downInfo.fileSave[index];
        // When rewriting is off and the file already exists locally, the network is skipped and
        // the existing file's size is used for the byte totals instead.
        if (!downInfo.isRewrite && File.Exists(filepath))
        {
            FileInfo info = new FileInfo(filepath);
            fileLocalSize = info.Length;
            isDownload = false;
        }

        if (isDownload)
        {
            // Normalises the URL through System.Uri, then replaces any remaining spaces with %20.
            var uri = new System.Uri(downInfo.fileURL[index]).ToString().Replace(" ", "%20");
            xUnityDownloadManager.I.Download(true, uri, filepath);
        }
        else
        {
            // A skipped file is counted as finished right away, both on the job and in the
            // download manager's count and byte totals, just as a finished network download would
            // be.
            downInfo.isSingleFileComplete = true;
            this.downLoadxml.fileCount++;
            xUnityDownloadManager.I.DownloadCount++;
            xUnityDownloadManager.AddDownloadBytes(fileLocalSize);
        }
    }
    /// <summary>
    /// DLC Info 파일 버전 얻기
    /// </summary>
    public uint Local_GetVersion(string folder)
    {
        // Reads the ToUpdate attribute of the single root element named after the folder in that
        // folder's local update file. It returns 0 when the file is missing or there is not
        // exactly one such root; uint.Parse throws if the attribute is missing or not a number.
        string filepath = string.Format("{0}/{1}", SSLConvert.platformPathForDLC(folder), sslDLC.WORD_DLE_UpdateMobile);
        uint resultVersion = 0;
        if (File.Exists(filepath))
        {
            XDocument document = XDocument.Load(filepath);
            List<XElement> root = document.Elements(folder).ToList();
            if (root.Count == 1)
            {
                resultVersion = uint.Parse((string)root[0].Attribute(sslDLC.XML_WORD_ToUpdate));
            }
        }

        return resultVersion;
    }

    /// <summary>
    /// DLC Info 파일 XML 얻기
    /// </summary>
    public XDocument Local_GetXDocument(string folder)
    {
        // Loads the folder's local update file. If it does not exist, it builds an in-memory
        // default instead, whose root has zero version, count and bytes and Valid set to "false";
        // this default is not written to disk here.
        string filepath = string.Format("{0}/{1}", SSLConvert.platformPathForDLC(folder), sslDLC.WORD_DLE_UpdateMobile);
        XDocument document = null;

        if (File.Exists(filepath))
        {
            document = XDocument.Load(filepath);
        }
        else
        {
            // Because Valid starts as "false", DLC_DownloadCompleteCheck reports a folder with no
            // update file as not downloaded.
            XElement Rootdocument = new XElement(folder,
                new XAttribute(sslDLC.XML_WORD_Version, sslDLC.XML_WORD_PackVersion),
                new XAttribute(sslDLC.XML_WORD_ToUpdate, 0),
                new XAttribute(sslDLC.XML_WORD_Count, 0),
                new XAttribute(sslDLC.XML_WORD_Byte, 0),
                new XAttribute(sslDLC.XML_WORD_Valid, "false"));

            document = new XDocument(
                new XDeclaration(sslDLC.XML_VERSION, "utf-16", "true"),
                new XComment("Dorvaria Mobile Patch File ver1 by devteam"));

            document.Add(Rootdocument);
        }

        return document;
    }
    /// <summary>
    /// 빌드 버전 검사
    /// </summary>
    public bool DLC_CheckBuildVersion(sslDownloadInfo downInfo, uint AppBuildVersion, string localfolder)
    {
        // 1. main
        string localMainFilepath = string.Format("{0}/{1}", SSLConvert.platformPathForDLC(localfolder), sslDLC.WORD_DLC_UpdateMain);

        // 2. local
        XDocument localDocument = XDocument.Load(localMainFilepath);

        // Reads the Build attribute of the single Patch root in the local main file and requires
        // the app build to be at least that value. For example, app build 105 against patch build
        // 106 returns false. Any other root count returns true, and a missing main file makes
        // XDocument.Load throw.
        List<XElement> root = localDocument.Elements(sslDLC.XML_WORD_Patch).ToList();
        if (root.Count == 1)
        {
            uint patchInfoVersion = uint.Parse((string)root[0].Attribute(sslDLC.XML_WORD_Build));

            xDebug.Log(SSLUtil.LogC("Build Version > " + patchInfoVersion, SSLUtil.eLogCat.Build));

            if (AppBuildVersion >= patchInfoVersion)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 업데이트 할 리스트 얻기
    /// </summary>
    public uint DLC_CollectionPatchFileList(sslDownloadInfo downInfo, List<xmlDLCFileInfo> patch, uint currentVersion, string uripath, string localfolder)
    {
        // Compares the local main file's ToUpdate version with currentVersion. When they differ,
        // it queues every File entry whose ToUpdate is greater than currentVersion, adding its
        // remote and local patch XML paths to downInfo and, when a list is given, to the patch
        // list. It returns the main file's version, or currentVersion if the root is not a single
        // Patch element.
        string localMainFilepath = string.Format("{0}/{1}", SSLConvert.platformPathForDLC(localfolder), sslDLC.WORD_DLC_UpdateMain);
        xDebug.Log(localMainFilepath);

        uint resultVersion = currentVersion;

        // 1. local
        XDocument localDocument = XDocument.Load(localMainFilepath);

        List<XElement> root = localDocument.Elements(sslDLC.XML_WORD_Patch).ToList();
        if (root.Count == 1)
        {
            resultVersion = uint.Parse((string)root[0].Attribute(sslDLC.XML_WORD_ToUpdate));
            uint patchInfoCount = uint.Parse((string)root[0].Attribute(sslDLC.XML_WORD_Count));
            xDebug.Log("File Version > " + resultVersion);
            xDebug.Log("File Count > " + patchInfoCount);

            //~ 버전이 다를경우 업데이트
            if (resultVersion != currentVersion)
            {
                // For example, with currentVersion 3 and entries of versions 2, 4 and 5, only 4
                // and 5 are queued, each named with the per-version prefix followed by its version
                // number and ".xml".
                List<XElement> patchList = root[0].Elements(sslDLC.XML_WORD_File).ToList();
                xDebug.Log("File Patch Count : " + patchList.Count);
                for (int i = 0; i < patchList.Count; i++)
                {
                    // 업데이트 버전
                    uint toUpdateVersion = uint.Parse((string)patchList[i].Attribute(sslDLC.XML_WORD_ToUpdate));

                    // 현재 UnityObject버전 보다 클 경우
                    if (currentVersion < toUpdateVersion)
                    {
                        // .이상 버전만 추가
                        // 아이템 추가전 파일 명칭 지정
                        // uri
                        string uriXMLFilepath = string.Format("{0}/{1}{2}.xml", uripath, sslDLC.WORD_DLE_UpdateEach, toUpdateVersion);
                        // localpath
                        string localPatchXMLFilepath = string.Format("{0}/{1}{2}.xml", SSLConvert.platformPathForDLC(localfolder), sslDLC.WORD_DLE_UpdateEach, toUpdateVersion);
                        xDebug.Log(uriXMLFilepath);
                        xDebug.Log(localPatchXMLFilepath);

                        // 패치 XML 다운로드를 위해 추가
                        if (patch != null)
                        {
                            patch.Add(new xmlDLCFileInfo() { xmlFilename = localPatchXMLFilepath, xmlUpdateVersion = toUpdateVersion });
                        }

                        // fileURL and fileSave stay index-aligned: entry i of one is the download
                        // target of entry i of the other.
                        downInfo.fileURL.Add(uriXMLFilepath);
                        downInfo.fileSave.Add(localPatchXMLFilepath);
                    }
                }
            }
        }
        return resultVersion;
    }
    #endregion

    #region DLC_COLLECTION
    /// <summary>
    /// XML구조 임시 데이터 리스트로
    /// </summary>
    private void DLC_Recursive_XMLToData(XElement nodeXml, sslDLCFolder fileList, string fileFolder, uint fileVersion)
    {
        // Merges one patch XML into the file tree, using fileVersion as the version of every file
        // it touches. fileFolder only has to be non-empty. Files are read only from elements
        // without Folder children, and their Path attribute places them under fileList.
        if (nodeXml == null || fileList == null || string.IsNullOrEmpty(fileFolder))
        {
            return;
        }

        List<XElement> xmlFolder = nodeXml.Elements(sslDLC.XML_WORD_Folder).ToList();
        List<XElement> xmlFile = nodeXml.Elements(sslDLC.XML_WORD_File).ToList();
        // An element that has Folder children is only descended into; any File elements directly
        // under it are not read.
        if (xmlFolder.Count > 0)
        {
            for (int i = 0; i < xmlFolder.Count; i++)
            {
                DLC_Recursive_XMLToData(xmlFolder[i], fileList, fileFolder, fileVersion);
            }
        }
        else // 파일이 있는추
        {
            string localPath = (string)nodeXml.Attribute(sslDLC.XML_WORD_Path);
            if (string.IsNullOrEmpty(localPath) == false)
            {
                for (int i = 0; i < xmlFile.Count; i++)
                {
                    // 해당 경로로 폴더 검색 리턴
                    sslDLCFolder targetFolder = GetUnitFolder(fileList, localPath, true);

                    // only file
                    string filename = (string)xmlFile[i].Attribute(sslDLC.XML_WORD_Name);
                    string statusString = (string)xmlFile[i].Attribute(sslDLC.XML_WORD_Status);
                    double byteCount = 0;

                    // file status
                    sslDLC.eFileStatus status = sslDLC.eFileStatus.Max;
                    // Status text must match an enum name exactly; any other value or a missing
                    // attribute leaves the status as Max.
                    if (statusString == sslDLC.eFileStatus.New.ToString()) status = sslDLC.eFileStatus.New;
                    else if (statusString == sslDLC.eFileStatus.Update.ToString()) status = sslDLC.eFileStatus.Update;
                    else if (statusString == sslDLC.eFileStatus.Delete.ToString()) status = sslDLC.eFileStatus.Delete;

                    // file byte
                    if (xmlFile[i].Attribute(GetXMLWordFromRuntimePlatform()) != null)
                    {
                        // The size defaults to 0 when the platform byte attribute is absent.
                        byteCount = (double)xmlFile[i].Attribute(GetXMLWordFromRuntimePlatform());
                    }

                    // save data
                    if (targetFolder.IsFileExist(filename) == false)
                    {
                        // A file seen for the first time is added even when its status is Delete;
                        // a later XML naming it again then updates or removes it.
                        targetFolder.AddChildFile(new sslDLCUnit() { _name = filename, _isFile = true, _byte = (double)byteCount, _version = fileVersion, _status = status });
                    }
                    else
                    {
                        sslDLCUnit target = targetFolder.GetFileUnit(filename);
                        // Because DLC_CollectionFileList applies the XMLs in list order, a later
                        // patch's Delete removes a file added by an earlier one, and any other
                        // status overwrites its size, version and status.
                        if (status == sslDLC.eFileStatus.Delete)
                        {
                            targetFolder.RemoveChild(target);
                        }
                        else
                        {
                            target._byte = byteCount;
                            target._version = fileVersion;
                            target._status = status;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 파일 총 용량 구하기
    /// </summary>
    private void DLC_Recursive_FileInfomation(sslDLCUnit node)
    {
        // Totals are computed post-order: each folder first totals its children, then adds its own
        // count and bytes to its parent. For example, a folder holding files of 10 and 20 bytes
        // ends at count 2 and 30 bytes, and its parent gains the same. Values are added onto
        // existing totals rather than reset, so walking the same tree twice adds them again.
        if (node._isFile == false)
        {
            sslDLCFolder folderUnit = node as sslDLCFolder;
            if (folderUnit != null)
            {
                for (int i = 0; i < folderUnit.Child.Count; i++)
                {
                    DLC_Recursive_FileInfomation(folderUnit.Child[i]);
                }

                if (folderUnit._parent != null)
                {
                    folderUnit._parent._count += folderUnit._count;
                    folderUnit._parent._byte += folderUnit._byte;
                }
            }
        }
        else
        {
            if (node._parent != null)
            {
                node._parent._count += 1;
                node._parent._byte += node._byte;
            }
        }
    }

    /// <summary>
    /// XML 리스트들로 부터 파일 리스트 계층구조 얻기
    /// </summary>
    public void DLC_CollectionFileList(List<xmlDLCFileInfo> xmlList, string rootKey, sslDLCFolder rootFile)
    {
        // Each patch XML is loaded and merged in list order, so the newest entry for a path wins.
        // XMLs whose root is not a single element named rootKey are skipped. Sizes and counts are
        // totalled once, after all merges.
        for (int i = 0; i < xmlList.Count; i++)
        {
            XDocument document = XDocument.Load(xmlList[i].xmlFilename);
            List<XElement> root = document.Elements(rootKey).ToList();
            if (root.Count == 1)
            {
                DLC_Recursive_XMLToData(root[0], rootFile, rootKey, xmlList[i].xmlUpdateVersion);
            }
        }

        // 파일 용량 구하기
        DLC_Recursive_FileInfomation(rootFile);
    }
    #endregion

    #region CREATE_DLC
    /// <summary>
    /// Closing the build-check error dialog clears the flag, letting DLC_BuildCheck try the
    /// initialisation again.
    /// </summary>
    private void OnRetryBuildCheck()
    {
        this.isOpenErrorDlg = false;
    }

    /// <summary>
    /// XmlDLC 체크
    /// </summary>
    public IEnumerator DLC_BuildCheck(sslDownloadInfo downInfo, System.Action actionComplete)
    {
        // Waits, one frame at a time, until both asset bundle singletons exist, because the steps
        // below use them.
        while (xAssetBundleManager.I == null)
        {
            yield return null;
        }

        while (xAssetBundleDownloader.I == null)
        {
            yield return null;
        }

        xAssetBundleManager.I.SetAssetBundleServer(DB_App.I.UpdateURL);

        // Finishes at once when version checking is cancelled or the stored patch version already
        // equals the app's resource patch version.
        if (ProjectManager.I.CancelCheckVersion)
        {
            actionComplete();
            yield break;
        }

        if (LocalDataManager.I.GetDLCVersion() == DB_App.I.ResPatchVer)
        {
            actionComplete();
            yield break;
        }

        while (true)
        {
            // Repeats the downloader initialisation until it succeeds, showing a system dialog
            // after each failure and waiting for it to close before the next attempt.
            yield return StartCoroutine(xAssetBundleDownloader.I.Initialize());

            if (xAssetBundleDownloader.I.IsFailed == false)
            {
                break;
            }

            this.isOpenErrorDlg = true;
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().SystemDialog(Localization.Get("sslVersionManager4"), OnRetryBuildCheck));
            // Polled every 0.1 seconds; only OnRetryBuildCheck ends this wait.
            while (this.isOpenErrorDlg)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        // Reached only after a successful initialisation or one of the early exits above.
        actionComplete();
    }

    /// <summary>
    /// DLC_PackingCheck (강제 업데이트)
    /// </summary>
    public IEnumerator DLC_PackingCheck(sslDownloadInfo downInfo, System.Action actionIntroUpdate, System.Action actionGameUpdate, System.Action actionComplete)
    {
        // When the asset bundle downloader reports items to fetch, it resets the job for a
        // non-rewriting run, makes it the active file job, clears the XML job, and runs the game
        // update action; otherwise it runs the complete action.
        downInfo.fileURL.Clear();
        downInfo.fileSave.Clear();

        if (xAssetBundleDownloader.I.totalCount > 0)
        {
            downInfo.isRewrite = false;
            downInfo.isdownloading = false;
            downInfo.fileCount = 0;
            downInfo.isSingleFileComplete = true;
            this.downLoadxml = null;
            this.downLoadfile = downInfo;

            actionGameUpdate();
        }
        else
        {
            // The complete action runs only when the downloader reports no items to fetch.
            actionComplete();
        }

        yield return null;
    }
    #endregion

    #region CREATE_DOWNLOAD
    /// <summary>
    /// 버전정보 xml Download 체크
    /// </summary>
    protected void DownloadXml()
    {
        // Runs every frame from Update as the scheduler for the XML job. On an error it opens the
        // retry dialog once; otherwise, each time a file completes, it either finishes the job or
        // starts as many requests as free download slots and remaining files allow.
        if (this.downLoadxml == null)
        {
            return;
        }

        // 1. 네트워크 에러 체크
        if (this.downLoadxml.isError)
        {
            // 1.2 에러 관련 다이얼로그 체크
            if (this.downLoadxml.isErrorConfirm == false)
            {
                // isErrorConfirm keeps the dialog from being opened again on every frame while the
                // error persists.
                this.downLoadxml.isErrorConfirm = true;
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("sslVersionManager4"),
                    Localization.Get("sslVersionManager6"), Localization.Get("sslVersionManager7"),
                    OnRetryXML, QuitbyNetworkError, Localization.Get("sslVersionManager8"), eNpcPopupT.NpcPopup_Tina, false));
            }

            return;
        }

        //2. 다운로드 할게 있다?
        if (this.downLoadxml.isdownloading && this.downLoadxml.isSingleFileComplete)
        {
            // 2.1. 파일 다운로드가 완료되었다?
            if (this.downLoadxml.isSingleFileComplete)
            {
                // The flag is consumed here, so a new batch starts only after another completion,
                // or after the no-free-slot case below sets it again.
                this.downLoadxml.isSingleFileComplete = false;

                // 2.4 모든 파일이 다운로드가 완료되었다?
                if (this.downLoadxml.fileCount == this.downLoadxml.fileSave.Count)
                {
                    this.xmlDownloadComplete(this.downLoadxml);
                }
                else
                {
                    // Free slots are the concurrency limit minus waiting requests, capped by the
                    // files not yet requested. For example, a limit of 4 with 1 waiting, 10 files
                    // and 7 already requested gives min(3, 3) = 3.
                    int startcount = Math.Min(xUnityDownloadManager.I.ConcurrentCount - xUnityDownloadManager.I.GetWaitingCount(), this.downLoadxml.fileSave.Count - this.RequestURLCount);

                    // With no free slot the flag is restored, so the check runs again on the next
                    // frame.
                    if (startcount <= 0)
                    {
                        this.downLoadxml.isSingleFileComplete = true;
                    }
                    else
                    {
                        for (int i = 0; i < startcount; i++)
                        {
                            this.xmlDownloadContinue(this.downLoadxml);
                            this.RequestURLCount++;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 다운로드 되었는지 체크
    /// </summary>
    public bool DLC_DownloadCompleteCheck(string folderRoot)
    {
        // Returns false only when the folder's update document has exactly one root and its Valid
        // attribute is exactly "false"; a missing file gets the default document, which reports
        // false.
        XDocument document = this.Local_GetXDocument(folderRoot);
        if (document != null)
        {
            List<XElement> root = document.Elements(folderRoot).ToList();
            if (root.Count == 1)
            {
                XElement rootXml = root[0];
                string validString = (string)rootXml.Attribute(sslDLC.XML_WORD_Valid);
                if (validString == "false")
                {
                    return false;
                }
            }
        }

        return true;
    }
    #endregion

    #region CREATE_DOWNLOAD_FILE
    /// <summary>
    /// DLC 파일 다운로드 Progress 체크
    /// </summary>
    public void FileDownloadProgressChanged(xUnityHttpDownloader Downloader, object Param)
    {
    }

    /// <summary>
    /// 유효한 파일 체크
    /// </summary>
    private bool IsValidFile()
    {
        // Checks that the file at the job's current fileCount index exists and that its length
        // equals that entry's Byte attribute; the cast throws if the attribute is absent.
        if (this.downLoadfile == null)
        {
            return false;
        }

        int index = this.downLoadfile.fileCount;
        uint unityByte = (uint)this.downLoadfile.fileXML[index].Attribute(sslDLC.XML_WORD_Byte);
        FileInfo info = new FileInfo(this.downLoadfile.fileSave[index]);
        if (info == null || info.Exists == false || unityByte != (uint)info.Length)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// DLC 파일 다운로드 컴플릿
    /// </summary>
    public void FileDownloadCompleted(xUnityHttpDownloader Downloader, object Param)
    {
        // Takes the request's list index from Param. On failure it records the lowest failed index
        // and flags an error. On success it marks that entry Valid and counts its bytes once, so a
        // repeated completion for the same entry does not add its size again.
        lock (this)
        {
            if (this.downLoadfile != null)
            {
                // 실패
                if (Downloader.IsSuccess == false)
                {
                    for (int i = 0; i < this.downLoadfile.fileURL.Count; i++)
                    {
                        if (this.downLoadfile.fileURL[i] == Downloader.Config.RemoteFileName)
                        {
                            this.FailedURLIndex = Math.Min(this.FailedURLIndex, i);
                            break;
                        }
                    }

                    this.downLoadfile.isError = true;
                    return;
                }

                // Param carries the index that fileDownloadContinue passed to the download call.
                int reqindex = (int)Param;

                if (this.downLoadfile.fileXML[reqindex] != null && this.downLoadfile.fileXML[reqindex].Attribute(sslDLC.XML_WORD_Valid).Value != "true")
                {
                    this.downLoadfile.fileXML[reqindex].SetAttributeValue(sslDLC.XML_WORD_Valid, "true");
                    this.downLoadfile.downloadByte += ((uint)this.downLoadfile.fileXML[reqindex].Attribute(sslDLC.XML_WORD_Byte));
                }

                // Counts the finished file whether or not its bytes were added above.
                this.downLoadfile.isSingleFileComplete = true;
                this.downLoadfile.fileCount++;
            }
        }
    }

    /// <summary>
    /// 다운로드 완료
    /// </summary>
    protected void fileDownloadComplete(sslDownloadInfo downInfo)
    {
        // Sets the progress to full and stops the job. If the job still holds a document, root and
        // path, it marks the root valid, stores the summed bytes and file count, and saves the
        // document before the caller's action runs.
        if (downInfo.isProgress)
        {
            downInfo.percent = 1;
            downInfo.textDesc = Localization.Get("sslVersionManager2");
        }

        downInfo.isdownloading = false;

        // 업데이트 처리
        if (downInfo.fileDoc != null && downInfo.fileDocRoot != null && string.IsNullOrEmpty(downInfo.fileDocPath) == false)
        {
            // file
            downInfo.fileDocRoot.SetAttributeValue(sslDLC.XML_WORD_Valid, "true");

            // byte
            List<XElement> files = downInfo.fileDocRoot.Elements(sslDLC.XML_WORD_File).ToList();
            // The byte total sums the Byte attribute of each direct File child of the root; for
            // example, files of 100 and 250 bytes store 350 with a count of 2.
            uint bytevalue = 0;
            for (int i = 0; i < files.Count; i++)
            {
                bytevalue += (uint)files[i].Attribute(sslDLC.XML_WORD_Byte);
            }
            downInfo.fileDocRoot.SetAttributeValue(sslDLC.XML_WORD_Byte, bytevalue);

            // count
            downInfo.fileDocRoot.SetAttributeValue(sslDLC.XML_WORD_Count, files.Count);

            // save
            using (XmlTextWriter xwrite = new XmlTextWriter(downInfo.fileDocPath, new UTF8Encoding(false)))
            {
                downInfo.fileDoc.Save(xwrite);
            }
        }

        // When reached from DownLoading, the document fields were already cleared, so only the
        // progress update and this action take effect.
        if (downInfo.downloadCompleteAction != null)
        {
            downInfo.downloadCompleteAction();
        }
    }
    /// <summary>
    /// 다운로드 계속 유지하기 (동시 최대 다운로드 지원 없음)
    /// </summary>
    protected void fileDownloadContinue(sslDownloadInfo downInfo)
    {
        // Starts the download at RequestURLCount and updates progress on the way.
        if (downInfo == null)
        {
            return;
        }

        if (downInfo.isProgress)
        {
            // Before the last file, progress is downloaded bytes over total bytes; for example, 30
            // MB of 120 MB gives 0.25, shown as "25.00 %" for game packs.
            if (this.RequestURLCount == downInfo.fileSave.Count)
            {
                downInfo.percent = 1;
                if (downInfo.isGameDLC)
                {
                    downInfo.textDesc = Localization.Get("sslVersionManager2");
                }
                else
                {
                    downInfo.textDesc = Localization.Get("sslVersionManager0");
                }
            }
            else
            {
                downInfo.percent = (float)((double)xUnityDownloadManager.DownloadBytes / downInfo.downloadTotalByte);
                if (downInfo.isGameDLC)
                {
                    downInfo.textDesc = (downInfo.percent * 100).ToString("n2") + " %";
                }
                else
                {
                    downInfo.textDesc = Localization.Get("sslVersionManager0");
                }
            }
        }

        // The server size comes from the active file job's XML entry at this index, while paths
        // come from downInfo, so both refer to the same job only when downInfo is that active job.
        int index = this.RequestURLCount;

        bool isDownload = true;
        int fileserverSize = (int)downLoadfile.fileXML[index].Attribute(sslDLC.XML_WORD_Byte);
        string filepath = downInfo.fileSave[index];
        // A local file whose length equals the server size is treated as already downloaded.
        if (File.Exists(filepath) && fileserverSize == (new FileInfo(filepath)).Length)
        {
            isDownload = false;
        }

        if (isDownload)
        {
            var uri = new System.Uri(downInfo.fileURL[index]).ToString().Replace(" ", "%20");
            // The index is passed as the callback parameter, which FileDownloadCompleted casts
            // back to find the entry.
            xUnityDownloadManager.I.Download(true, uri, filepath, fileserverSize, null, null, this.FileDownloadCompleted, index);
        }
        else
        {
            // Counts the existing file as done and adds its server size to the manager's byte
            // totals, keeping byte-based progress consistent.
            downInfo.isSingleFileComplete = true;
            this.downLoadfile.fileCount++;
            xUnityDownloadManager.I.DownloadCount++;
            xUnityDownloadManager.AddDownloadBytes(fileserverSize);
        }
    }
    #endregion

    #region PRINT_AND_SAVE
    /// <summary>
    /// 파일 리스트 순회
    /// </summary>
    private void DLC_Recursive_FilePrint(sslDLCUnit node)
    {
        // Recurses through every folder in the tree, depth first.
        if (node._isFile == false)
        {
            sslDLCFolder folderUnit = node as sslDLCFolder;
            if (folderUnit != null)
            {
                for (int i = 0; i < folderUnit.Child.Count; i++)
                {
                    this.DLC_Recursive_FilePrint(folderUnit.Child[i]);
                }
            }
        }
    }


    /// <summary>
    /// Writes tree files into parentXml. Files already listed in nodeExist, keyed by folder path
    /// plus file name, are updated in place; new files that are not deletions are appended as flat
    /// File elements carrying their folder path. Folders whose counted file total is zero are
    /// skipped entirely.
    /// </summary>
    private void DLC_Recursive_FileToXML(sslDLCUnit nodeFile, XElement parentXml, Dictionary<string, XElement> nodeExist = null)
    {
        if (nodeFile._isFile == false)
        {
            sslDLCFolder folderUnit = nodeFile as sslDLCFolder;
            if (folderUnit != null)
            {
                // _count comes from DLC_Recursive_FileInfomation, so that pass must run first or
                // every folder looks empty here.
                if (folderUnit._count != 0)
                {
                    for (int i = 0; i < folderUnit.Child.Count; i++)
                    {
                        DLC_Recursive_FileToXML(folderUnit.Child[i], parentXml, nodeExist);
                    }
                }
            }
        }
        else
        {
            // 파일
            if (nodeFile._isFile)
            {
                // 폴더경로
                string folderPath = string.Empty;
                sslDLCFolder parenFolder = nodeFile._parent as sslDLCFolder;
                if (parenFolder != null)
                {
                    folderPath = parenFolder.GetPath();
                }

                // 리스트에 경로와 파일명이 존재 한다.
                XElement findNode = null;
                if (nodeExist != null)
                {
                    // The key joins the parent's GetPath result and the file name with no
                    // separator, so nodeExist keys must be built the same way.
                    string keyFull = string.Format("{0}{1}", folderPath, nodeFile._name);
                    if (nodeExist.ContainsKey(keyFull))
                    {
                        findNode = nodeExist[keyFull];
                    }
                }

                // 기존 xml 노드를 찾았다면
                if (findNode != null)
                {
                    // 기존 파일이 삭제됨
                    if (nodeFile._status == sslDLC.eFileStatus.Delete)
                    {
                        // An existing entry keeps its node but gets the new size and version;
                        // Valid becomes "delete" for deletions and "false" otherwise, so it is
                        // fetched again.
                        findNode.SetAttributeValue(sslDLC.XML_WORD_Byte, nodeFile._byte);
                        findNode.SetAttributeValue(sslDLC.XML_WORD_Version, nodeFile._version);
                        findNode.SetAttributeValue(sslDLC.XML_WORD_Valid, "delete");
                    }
                    else
                    {
                        findNode.SetAttributeValue(sslDLC.XML_WORD_Byte, nodeFile._byte);
                        findNode.SetAttributeValue(sslDLC.XML_WORD_Version, nodeFile._version);
                        findNode.SetAttributeValue(sslDLC.XML_WORD_Valid, "false");
                    }

                    return;
                }
                // 파일이 삭제 되었습니다.
                else if (nodeFile._status == sslDLC.eFileStatus.Delete)
                {
                    // A deleted file with no existing entry gets no element.
                    return;
                }
                // 생성
                XElement file = new XElement(
                                    sslDLC.XML_WORD_File,
                                    new XAttribute(sslDLC.XML_WORD_Path, folderPath),
                                    new XAttribute(sslDLC.XML_WORD_Name, nodeFile._name),
                                    new XAttribute(sslDLC.XML_WORD_Byte, nodeFile._byte),
                                    new XAttribute(sslDLC.XML_WORD_Version, nodeFile._version),
                                    new XAttribute(sslDLC.XML_WORD_Valid, "false")
                                );

                // Every new file goes directly under parentXml, whatever its depth in the tree.
                parentXml.Add(file);
            }
        }
    }
    #endregion

    #region DOWNLOAD_FILE
    /// <summary>
    /// 다운로드 명령어
    /// </summary>
    public IEnumerator DownLoading(sslDownloadInfo downInfo, sslDLCFolder fileList, System.Action actionComplete)
    {
        // Resets the job for a rewriting run, makes it the active file job, and starts the asset
        // bundle downloader. It then polls until DownloadFile clears isdownloading, clears the
        // job's document and lists, and finishes through fileDownloadComplete and the caller's
        // action.
        downInfo.downloadByte = 0;
        downInfo.downloadTotalByte = 0;
        downInfo.fileDoc = null;
        downInfo.fileDocRoot = null;
        downInfo.fileDocPath = string.Empty;
        downInfo.fileCount = 0;
        downInfo.isRewrite = true;
        downInfo.isdownloading = true;
        downInfo.isSingleFileComplete = true;
        // Must be set before waiting, because DownloadFile reads only this field to track progress
        // and completion.
        this.downLoadfile = downInfo;

        xAssetBundleDownloader.I.Download();

        // Checked every 0.01 seconds; the loop ends only when DownloadFile sees the downloader
        // complete.
        while (this.downLoadfile.isdownloading)
        {
            yield return new WaitForSeconds(0.01f);
        }

        // Dropping the active job stops DownloadFile from updating it and ImmediateDLCInfoSave
        // from writing it.
        this.downLoadfile = null;
        downInfo.fileDoc = null;
        downInfo.fileDocRoot = null;
        downInfo.fileXML.Clear();
        downInfo.fileURL.Clear();
        downInfo.fileSave.Clear();

        fileDownloadComplete(downInfo);

        if (actionComplete != null)
        {
            actionComplete();
        }

        yield return null;
    }

    //DLC file Download 체크
    protected void DownloadFile()
    {
        // Runs every frame from Update for the active file job. It opens the retry dialog once on
        // a downloader failure; otherwise it mirrors the downloader's progress and ends the job
        // when the downloader reports completion.
        if (this.downLoadfile == null)
        {
            return;
        }

        // 1. 네트워크 에러 체크
        if (xAssetBundleDownloader.I.IsFailed)
        {
            // 1.2 에러 관련 다이얼로그 체크
            if (this.downLoadfile.isErrorConfirm == false)
            {
                // Set before opening the dialog so later frames with the same failure do not open
                // another; OnRetryDLC clears it.
                this.downLoadfile.isErrorConfirm = true;
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("sslVersionManager4"),
                    Localization.Get("sslVersionManager6"), Localization.Get("sslVersionManager7"),
                    OnRetryDLC, QuitbyNetworkError, Localization.Get("sslVersionManager8"), eNpcPopupT.NpcPopup_Tina, false));
            }

            return;
        }

        // Progress is processed items over total items, or full when the total is zero or less;
        // for example, 45 of 180 gives 0.25 and "25.00 %".
        this.downLoadfile.percent = xAssetBundleDownloader.I.totalCount <= 0 ? 1.0f : (float)((double)xAssetBundleDownloader.I.Process / (double)xAssetBundleDownloader.I.totalCount);
        if (this.downLoadfile.isGameDLC)
        {
            this.downLoadfile.textDesc = (this.downLoadfile.percent * 100).ToString("n2") + " %";
        }
        else
        {
            this.downLoadfile.textDesc = Localization.Get("sslVersionManager0");
        }
        
        // Clearing isdownloading is what releases the wait loop in DownLoading.
        if (xAssetBundleDownloader.I.completed)
        {
            this.downLoadfile.isdownloading = false;
            this.downLoadfile.isSingleFileComplete = true;
        }
    }
    #endregion

    private void OnRetryXML()
    {
        // Cancels every request, then rewinds both the next-request index and the finished count
        // to the lowest failed index. For example, a failure at index 3 with 5 requested restarts
        // from 3. FailedURLIndex then goes to int.MaxValue so the next Math.Min records a fresh
        // failure.
        xUnityDownloadManager.I.CancelAll();
        this.RequestURLCount = this.downLoadxml.fileCount = this.FailedURLIndex;
        this.FailedURLIndex = int.MaxValue;

        this.downLoadxml.isError = false;
        this.downLoadxml.isErrorConfirm = false;
        // Restoring both flags lets DownloadXml schedule the next batch on the following frame.
        this.downLoadxml.isdownloading = true;
        this.downLoadxml.isSingleFileComplete = true;
    }

    private void OnRetryDLC()
    {
        // Restarts the asset bundle download and re-arms the active job so DownloadFile tracks it
        // again and can show a new dialog on another failure.
        xAssetBundleDownloader.I.RetryDownload();

        this.downLoadfile.isError = false;
        this.downLoadfile.isErrorConfirm = false;
        this.downLoadfile.isdownloading = true;
        this.downLoadfile.isSingleFileComplete = true;
    }

    void OnDisable()
    {
        // Destroys the download manager's game object together with this component.
        if (xUnityDownloadManager.I != null)
        {
            Destroy(xUnityDownloadManager.I.gameObject);
        }
    }

    private void Update()
    {
        // The XML job is processed before the file job on each frame.
        this.DownloadXml();

        this.DownloadFile();
    }
}
