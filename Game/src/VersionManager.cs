/*
 * Keeps the Lua and resource files registered in AssetRepertory in step with a remote version. If
 * the repertory is not yet first-initialised, StartVersionUpdate first imports the files bundled
 * in StreamingAssets, then continues to VersionUpdate whether that import succeeded or failed.
 * VersionUpdate fetches the remote version, then the Lua file list, then the resource list. It
 * compares each list by hash with the repertory, downloads changed files one at a time into a
 * staging folder, registers them and removes stale entries. The new version is saved only after
 * both stages succeed. All remote steps finish in WwwDownloader callbacks, so WwwDownloader.Update
 * must keep being called.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
public class VersionManager
{
    /// <summary>
    /// Created lazily by the instance getter and then shared.
    /// </summary>
    private static VersionManager _instance;

    public string LUA_PATH { get; private set; }//lua的读取位置
    public string LUA_LIST_URL { get; private set; }//lua文件列表

    /// <summary>
    /// The version being installed. FirstInit or VersionUpdate sets it; it is written to
    /// AssetRepertory only in OnFirstInitEnd or OnVersionUpdateEnd.
    /// </summary>
    private string newVersion;
    /// <summary>
    /// Relative names joined to the StreamingAssets path, the persistent data path or
    /// VersionUpdateUrl. DOWNLOAD_PATH is a staging folder that is removed after a full update.
    /// </summary>
    public static string VERSION_URL = "version";
    public static string RESOURCE_LIST_URL = "resource_list.json";
    public static string RESOURCE_URL = "resource/";
    public static string DOWNLOAD_PATH = "download/";
    public static string RESOURCE_PATH = "resource/";

    private Dictionary<string, string> newVersionLuaList;
    /// <summary>
    /// The url-to-hash map of the current DownloadFiles run. It is cleared when the run finishes or
    /// by OnVersionUpdateFailed.
    /// </summary>
    private Dictionary<string, string> downloadingFiles;
    /// <summary>
    /// Enumerator over downloadingFiles. DownloadNextFileInList advances it once per finished
    /// download.
    /// </summary>
    private IDictionaryEnumerator currentFile;
    /// <summary>
    /// Counts the entries taken from currentFile in the current run; DownloadFiles resets it to 0.
    /// </summary>
    private int iCurrentFile;

    /// <summary>
    /// Callback type for the success and failure paths; the string carries a message.
    /// </summary>
    private delegate void StringDelegate(string msg);

    public VersionManager() { }

    /// <summary>
    /// The first access also sets LUA_PATH from AssetRepertory.LUA_PATH and sets the Lua list file
    /// name.
    /// </summary>
    public static VersionManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VersionManager();
                _instance.LUA_PATH = AssetRepertory.LUA_PATH;
                _instance.LUA_LIST_URL = "lua_list.json";
            }
            return _instance;
        }
    }

    /// <summary>
    /// The version currently recorded in AssetRepertory, not the one being installed.
    /// </summary>
    public string version
    {
        get
        {
            return AssetRepertory.instance.version;
        }
    }

    /// <summary>
    /// Initialises AssetRepertory, whose firstInited flag StartVersionUpdate reads.
    /// </summary>
    public void Init()
    {
        AssetRepertory.instance.Init();
    }



    //开始更新，先初始化，再更新版本
    public void StartVersionUpdate()
    {
        // Once firstInited has been saved as true, later starts skip the StreamingAssets import.
        if (!AssetRepertory.instance.firstInited)
        {
            FirstInit();
        }
        else
        {
            VersionUpdate();
        }
    }

    //初次初始化
    private void FirstInit()
    {
        // Reads the bundled version synchronously. FixVersion then strips a leading "v" and one
        // trailing newline.
        string version = ReadTextFromWWW(Util.WWWPrefix(Util.StreamingAssetsPath(VERSION_URL)));
        version = FixVersion(version);
        // A version that is not four numeric parts aborts the import, but OnFirstInitFailed still
        // goes on to VersionUpdate.
        if (!IsVersion(version))
        {
            OnFirstInitFailed("本地版本号读取错误");
            return;
        }
        newVersion = version;

        // Lua is imported first; its success callback chains to the resource import.
        ImportStreamingAssetsLua();
    }

    private void ImportStreamingAssetsLua()
    {
        string folderPath;
        string fileList;
        string downloadPath;
        string fileType;
        string addFileMethod;
        // On Android, the StreamingAssets Lua is fetched through URLs by DownloadRemoteFolder into
        // the persistent download folder and added with "move". On other platforms,
        // ImportLocalFolder reads the folder from disk and adds files with "copy".
        if (Application.platform == RuntimePlatform.Android)
        {
            folderPath = Util.WWWPrefix(Util.StreamingAssetsPath(LUA_PATH));
            fileList = LUA_LIST_URL;
            downloadPath = Util.PersistentDataPath(DOWNLOAD_PATH + LUA_PATH);
            fileType = "lua";
            addFileMethod = "move";
            DownloadRemoteFolder(folderPath, fileList, downloadPath, fileType, addFileMethod, (msg) =>
            {
                ImportStreamingAssetsResource();
            }, (msg) =>
            {
                OnFirstInitFailed(msg);
            });
        }
        else
        {
            folderPath = Util.StreamingAssetsPath(LUA_PATH);
            fileList = LUA_LIST_URL;
            fileType = "lua";
            addFileMethod = "copy";
            ImportLocalFolder(folderPath, fileList, fileType, addFileMethod, (msg) =>
            {
                ImportStreamingAssetsResource();
            }, (msg) =>
            {
                OnFirstInitFailed(msg);
            });

        }

    }

    private void ImportStreamingAssetsResource()
    {
        string folderPath;
        string fileList;
        // On Android, ImportAndroidSteamingAssetsResource reads the resource list through a URL;
        // on other platforms, ImportLocalFolder reads it from disk. Neither path downloads the
        // resource files; both register them with the add method "null".
        if (Application.platform == RuntimePlatform.Android)
        {
            folderPath = Util.WWWPrefix(Util.StreamingAssetsPath(RESOURCE_PATH));
            fileList = RESOURCE_LIST_URL;
            ImportAndroidSteamingAssetsResource(folderPath, fileList, (msg) =>
            {
                OnFirstInitEnd();
            }, (msg) =>
            {
                OnFirstInitFailed(msg);
            });
        }
        else
        {
            folderPath = Util.StreamingAssetsPath(RESOURCE_PATH);
            fileList = RESOURCE_LIST_URL;
            string fileType = "resource";
            string addFileMethod = "null";
            ImportLocalFolder(folderPath, fileList, fileType, addFileMethod, (msg) =>
            {
                OnFirstInitEnd();
            }, (msg) =>
            {
                OnFirstInitFailed(msg);
            });

        }
    }

    //初次初始化失败
    private void OnFirstInitFailed(string msg)
    {
        Debug.LogError("[VersionManager] 初次初始化失败 " + msg);
        // Failure only logs the message. firstInited is left unchanged, so a later
        // StartVersionUpdate attempts the import again, while this call still moves on to the
        // remote update.
        VersionUpdate();
    }

    private void OnFirstInitEnd()
    {
        AssetRepertory ar = AssetRepertory.instance;
        // Records the bundled version and marks first init as done before saving. These values
        // therefore stay stored even if the remote update that follows fails.
        ar.version = newVersion;
        ar.firstInited = true;
        ar.SaveRepertory();

        VersionUpdate();
    }

    //版本更新    
    private void VersionUpdate()
    {
        // Runs asynchronously; the callback fires from WwwDownloader.Update.
        ReadTextFromWwwAsync(VersionUpdateUrl(VERSION_URL), (taskId, www) =>
        {
            newVersion = FixVersion(www.text);
            // A request error, or a string that IsVersion rejects, stops the update before any
            // file list is fetched.
            if (!string.IsNullOrEmpty(www.error) || !IsVersion(newVersion))
            {
                OnVersionUpdateFailed(VERSION_URL + "获取失败");
                return;
            }
            DownloadRemoteLua();
        });
    }

    //下载远程lua
    private void DownloadRemoteLua()
    {
        // Remote Lua sits under VersionUpdateUrl(LUA_PATH). It is staged in the persistent
        // download folder and then added with "move".
        string folderUrl = VersionUpdateUrl(LUA_PATH);
        string fileList = LUA_LIST_URL;
        string downloadPath = Util.PersistentDataPath(DOWNLOAD_PATH + LUA_PATH);
        string fileType = "lua";
        string addFileMethod = "move";
        DownloadRemoteFolder(folderUrl, fileList, downloadPath, fileType, addFileMethod, (msg) =>
        {
            DownloadRemoteResource();
        }, (msg) =>
        {
            OnVersionUpdateFailed(msg);
        });
    }

    //下载远程资源
    private void DownloadRemoteResource()
    {
        // Runs only after the Lua stage fully succeeded. A failure here leaves the new Lua
        // registered but the old version still recorded.
        string folderUrl = VersionUpdateUrl(RESOURCE_PATH);
        string fileList = RESOURCE_LIST_URL;
        string downloadPath = Util.PersistentDataPath(DOWNLOAD_PATH + RESOURCE_PATH);
        string fileType = "resource";
        string addFileMethod = "move";
        DownloadRemoteFolder(folderUrl, fileList, downloadPath, fileType, addFileMethod, (msg) =>
        {
            OnVersionUpdateEnd();
        }, (msg) =>
        {
            OnVersionUpdateFailed(msg);
        });
    }

    //版本更新失败
    private void OnVersionUpdateFailed(string error)
    {
        // Clearing downloadingFiles drops the rest of an interrupted download run; the stored
        // version is left as it was.
        Debug.LogError("[VersionManager] 版本更新失败 " + error);
        if (downloadingFiles != null)
        {
            downloadingFiles.Clear();
        }
    }

    private void OnVersionUpdateEnd()
    {
        AssetRepertory ar = AssetRepertory.instance;
        // The new version is saved only here, after both the Lua and resource stages succeeded.
        ar.version = newVersion;
        ar.SaveRepertory();

        //清除缓存目录
        string downloadFolder = Util.PersistentDataPath(DOWNLOAD_PATH);
        // DOWNLOAD_PATH holds both the Lua and the resource staging folders, so deleting it
        // removes both.
        if (UtilCommon.IsDirectoryExist(downloadFolder))
        {
            UtilCommon.DeleteDirectory(downloadFolder);
        }
    }

    //载入本地文件夹
    private void ImportLocalFolder(string folderPath, string fileList, string fileType, string addFileMothed, StringDelegate onSuccess, StringDelegate onFailed)
    {
        // fileList is appended by plain concatenation, so folderPath is expected to end with a
        // separator.
        string path = folderPath + fileList;
        string jsonstr = UtilCommon.ReadAllTextFromFile(path);
        if (string.IsNullOrEmpty(jsonstr))
        {
            onFailed("文件列表读取失败 " + path);
            return;
        }

        Dictionary<string, string> newFileList;
        try
        {
            // The list JSON maps each relative file path to its hash. Any parse exception is
            // turned into a failure callback.
            newFileList = JsonMapper.ToObject<JsonFileList>(jsonstr).files;
        }
        catch (Exception)
        {
            onFailed(fileList + "解析失败");
            return;
        }

        AssetRepertory ar = AssetRepertory.instance;
        Dictionary<string, string> oldFileList = ar.GetFileList(fileType);

        List<string> toUpdate = new List<string>();
        List<string> toDelete = new List<string>();
        CompareFileList(newFileList, oldFileList, ref toUpdate, ref toDelete);

        // Unlike DownloadRemoteFolder, a failed add or delete does not stop the loop. Every item
        // is tried, the repertory is saved either way, and one failure is reported at the end.
        bool flag = true;
        foreach (string itemPath in toUpdate)
        {
            string filePath = UtilCommon.CombinePath(folderPath, itemPath);
            string fileHash = newFileList[itemPath];
            if (!ar.AddFile(fileType, itemPath, filePath, fileHash, addFileMothed))
            {
                flag = false;
            }
        }
        foreach (string itemPath in toDelete)
        {
            if (!ar.DelFile(itemPath))
            {
                flag = false;
            }
        }
        ar.SaveRepertory();
        if (flag)
        {
            onSuccess("");
        }
        else
        {
            onFailed("文件入库失败");
        }
    }

    //android载入本地文件
    private void ImportAndroidSteamingAssetsResource(string folderPath, string fileList, StringDelegate onSuccess, StringDelegate onFailed)
    {
        // Same steps as ImportLocalFolder, except that the list is read with ReadAllTextFromWWW
        // and the file type and add method are fixed.
        string fileType = "resource";
        string addFileMothed = "null";


        string path = folderPath + fileList;
        string jsonstr = UtilCommon.ReadAllTextFromWWW(path);
        if (string.IsNullOrEmpty(jsonstr))
        {
            onFailed("文件列表读取失败 " + path);
            return;
        }

        Dictionary<string, string> newFileList;
        try
        {
            newFileList = JsonMapper.ToObject<JsonFileList>(jsonstr).files;
        }
        catch (Exception)
        {
            onFailed(fileList + "解析失败");
            return;
        }

        AssetRepertory ar = AssetRepertory.instance;
        Dictionary<string, string> oldFileList = ar.GetFileList(fileType);

        List<string> toUpdate = new List<string>();
        List<string> toDelete = new List<string>();
        CompareFileList(newFileList, oldFileList, ref toUpdate, ref toDelete);

        bool flag = true;
        foreach (string itemPath in toUpdate)
        {
            string filePath = UtilCommon.CombinePath(folderPath, itemPath);
            string fileHash = newFileList[itemPath];
            if (!ar.AddFile(fileType, itemPath, filePath, fileHash, addFileMothed))
            {
                flag = false;
            }
        }
        foreach (string itemPath in toDelete)
        {
            if (!ar.DelFile(itemPath))
            {
                flag = false;
            }
        }
        ar.SaveRepertory();
        if (flag)
        {
            onSuccess("");
        }
        else
        {
            onFailed("文件入库失败");
        }
    }

    //下载远程文件夹
    private void DownloadRemoteFolder(string folderUrl, string fileList, string downloadPath, string fileType, string addFileMothed, StringDelegate onSuccess, StringDelegate onFailed)
    {
        // Fetches the list, compares it by hash, downloads the changed files into downloadPath,
        // then registers the additions and deletions and saves. Any failure calls onFailed and
        // returns before SaveRepertory.
        string listUrl = folderUrl + fileList;
        WwwDownloader.instance.AddTask(listUrl, (taskId, www) =>
        {
            if (string.IsNullOrEmpty(www.error) == false)
            {
                onFailed(fileList + "获取失败");
                return;
            }
            Dictionary<string, string> newFileList;
            try
            {
                newFileList = JsonMapper.ToObject<JsonFileList>(www.text).files;
            }
            catch (Exception)
            {
                onFailed(fileList + "解析失败");
                return;
            }

            AssetRepertory ar = AssetRepertory.instance;
            Dictionary<string, string> oldFileList = ar.GetFileList(fileType);

            List<string> toUpdate = new List<string>();
            List<string> toDelete = new List<string>();
            CompareFileList(newFileList, oldFileList, ref toUpdate, ref toDelete);

            //下载
            string urlRoot = folderUrl;
            Dictionary<string, string> files = new Dictionary<string, string>();
            // Every target path is checked before any download starts. A single path that resolves
            // outside downloadPath fails the whole folder.
            foreach (string itemPath in toUpdate)
            {
                if (!IsPathInFolder(downloadPath, UtilCommon.CombinePath(downloadPath, itemPath)))
                {
                    onFailed("文件路径错误 " + itemPath);
                    return;
                }
                string url = urlRoot + itemPath;
                // The key is the full URL, so DownloadNextFileInList can recover the relative path
                // by cutting off urlRoot.
                files[url] = newFileList[itemPath];
            }
            DownloadFiles(files, urlRoot, downloadPath, (msg) =>
            {
                //添加修改
                foreach (string itemPath in toUpdate)
                {
                    string filePath = UtilCommon.CombinePath(downloadPath, itemPath);
                    string fileHash = newFileList[itemPath];
                    // Files are registered from their staged location under downloadPath.
                    if (!ar.AddFile(fileType, itemPath, filePath, fileHash, addFileMothed))
                    {
                        onFailed("文件添加失败 " + itemPath);
                        return;
                    }
                }
                //删除
                foreach (string itemPath in toDelete)
                {
                    if (!ar.DelFile(itemPath))
                    {
                        onFailed("文件删除失败 " + itemPath);
                        return;
                    }
                }
                // Reached only when every add and delete succeeded.
                ar.SaveRepertory();
                onSuccess(msg);
            }, onFailed);
        });
    }

    private void ShowMessage(string msg)
    {
    }

    //版本更新url
    public string VersionUpdateUrl(string urlPath = "")
    {
        // For example, with root R and platform name P, VersionUpdateUrl("version") returns R +
        // "P/version".
        string rootUrl = Const.VersionUpdateUrl;
        string platfromPath = UtilCommon.GetPlatformName() + "/";
        return rootUrl + platfromPath + urlPath;
    }

    //同步读取文件
    private string ReadTextFromWWW(string url)
    {
        return UtilCommon.ReadAllTextFromWWW(url);
    }

    //异步读取文件
    private void ReadTextFromWwwAsync(string url, WwwDownloader.DownloadCallBack cb)
    {
        WwwDownloader.instance.AddTask(url, cb);
    }

    //下载文件
    private void DownloadFiles(Dictionary<string, string> files, string urlRoot, string downloadPath, StringDelegate onSuccess, StringDelegate onFailed)
    {
        // The run's state lives in shared fields, so only one DownloadFiles run can be in
        // progress; a second call replaces the first one's enumerator.
        downloadingFiles = files;
        currentFile = downloadingFiles.GetEnumerator();
        iCurrentFile = 0;
        DownloadNextFileInList(urlRoot, downloadPath, onSuccess, onFailed);
    }

    private void DownloadNextFileInList(string urlRoot, string downloadPath, StringDelegate onSuccess, StringDelegate onFailed)
    {
        // Downloads are chained: the next request is queued only from the previous one's success
        // callback. Files therefore arrive one at a time, in the dictionary's enumeration order.
        if (currentFile.MoveNext())
        {
            iCurrentFile++;
            string url = currentFile.Entry.Key as string;

            WwwDownloader.instance.AddTask(url, (taskId, www) =>
            {
                if (string.IsNullOrEmpty(www.error))
                {
                    // url is urlRoot plus the relative path, so Substring(urlRoot.Length) gives
                    // the relative path back. For example, urlRoot "R/" and url "R/a/b.lua" give
                    // "a/b.lua".
                    string filePath = UtilCommon.CombinePath(downloadPath, url.Substring(urlRoot.Length));
                    if (!IsPathInFolder(downloadPath, filePath))
                    {
                        onFailed("文件路径错误 " + url);
                        return;
                    }
                    WriteFile(filePath, www.bytes);

                    DownloadNextFileInList(urlRoot, downloadPath, onSuccess, onFailed);
                }
                else
                {
                    // A single failed download stops the chain, and the remaining entries are
                    // never requested.
                    onFailed("文件下载失败:" + url + " " + www.error);
                }
            });

        }
        else
        {
            // Reached when the enumerator is exhausted. An empty map reaches it at once and still
            // reports success.
            downloadingFiles.Clear();
            currentFile = null;
            onSuccess("全部文件下载完成");
        }
    }

    //对比两个列表
    private void CompareFileList(Dictionary<string, string> newList, Dictionary<string, string> oldList, ref List<string> toUpdate, ref List<string> toDelete)
    {
        // A path is queued for update when it is new or its hash differs. For example, new {a:h1,
        // b:h2} and old {a:h1, b:h9, c:h3} give toUpdate [b].
        foreach (KeyValuePair<string, string> kv in newList)
        {
            if (!oldList.ContainsKey(kv.Key))
            {
                toUpdate.Add(kv.Key);
            }
            else if (oldList[kv.Key] != kv.Value)
            {
                toUpdate.Add(kv.Key);
            }
        }
        // Paths present only in the old list are queued for deletion; in the example above,
        // toDelete is [c].
        foreach (KeyValuePair<string, string> kv in oldList)
        {
            if (!newList.ContainsKey(kv.Key))
            {
                toDelete.Add(kv.Key);
            }
        }
    }

    //判断文件是否位于目录内
    private bool IsPathInFolder(string folderPath, string filePath)
    {
        // The trailing separator stops a sibling folder with a matching prefix from counting as
        // inside. For example, with folder "/d/dl", "/d/dl2/x" fails and "/d/dl/../x" resolves to
        // "/d/x" and also fails.
        string root = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(filePath);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    //写文件
    private void WriteFile(string path, byte[] content)
    {
        // Missing parent folders are created first, and FileMode.Create overwrites any existing
        // file.
        string folderPath = Path.GetDirectoryName(path);
        if (!UtilCommon.IsDirectoryExist(folderPath))
        {
            UtilCommon.CreateDirectory(folderPath);
        }
        using (FileStream fileStream = new FileStream(path, FileMode.Create))
        {
            fileStream.Write(content, 0, content.Length);
            fileStream.Close();
        }
    }

    //fix版本号
    private string FixVersion(string version)
    {
        if (version.StartsWith("v"))
        {
            version = version.Substring(1);
        }
        if (version.EndsWith("\n"))
        {
            version = version.Substring(0, version.Length - 1);
        }
        return version;
    }

    //判断版本号
    public bool IsVersion(string version)
    {
        string[] subs = version.Split('.');
        if (subs.Length != 4)
        {
            return false;
        }
        foreach (string sub in subs)
        {
            if (!UtilCommon.IsNumber(sub))
            {
                return false;
            }
        }
        return true;
    }
}
