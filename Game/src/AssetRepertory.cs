/*
 * Keeps a JSON-backed record of local Lua and resource files: each entry is keyed by name and
 * holds its type, stored path and MD5. Init loads the record from repertory.db under the
 * persistent data path, or creates and writes an empty one if that file is absent. Every other
 * member reads or edits the in-memory RepertoryFile held in repe. Edits such as AddFile and
 * DelFile stay in memory until SaveRepertory writes the whole record back.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetRepertory
{
	public const string FILE_TYPE_LUA = "lua";
	public const string FILE_TYPE_RESOURCE = "resource";

	/// <summary>
	/// 文件存放路径
	/// </summary>
	public static string LUA_PATH = "lua/";
	public static string RESOURCE_PATH = "resource/";

	private const string REPERTORY_FILE = "repertory.db";

	public const string ADDFILE_MOTHED_NULL = "null";
	public const string ADDFILE_MOTHED_COPY = "copy";
	public const string ADDFILE_MOTHED_MOVE = "move";

	#region =======================初始化相关==========================
	private static AssetRepertory _instance;
	/// <summary>
	/// LoadRepertory loads or creates this record. Most members use it without a null check, so
	/// Init must run before them; HasFile alone returns false while it is still null.
	/// </summary>
	private RepertoryFile repe = null;

	public AssetRepertory() { }

	public static AssetRepertory instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AssetRepertory();
			}
			return _instance;
		}
	}

	public void Init()
	{
		if (repe == null)
			LoadRepertory();
	}

	#endregion

	#region 文件添加\删除\查询\存取操作

	/// <summary>
	/// 向仓库添加文件
	/// </summary>
	/// <param name="type">文件类型</param>
	/// <param name="key">键值</param>
	/// <param name="path">文件的路径</param>
	/// <param name="md5">MD5字符串</param>
	/// <param name="mothed">操作方式，指将文件如何处理，copy移动,null代表什么都不做</param>
	/// <returns>是否成功</returns>
	public bool AddFile(string type, string key, string path, string md5, string mothed = ADDFILE_MOTHED_COPY)
	{
		///构建保存的文件(仓库文件)的路径
		string newPath = "";
		// A type matching neither constant leaves newPath empty. dstPath then becomes the bare
		// key, and SetFileData later records nothing.
		if (type == FILE_TYPE_LUA)
		{
			newPath = UtilCommon.FixPath(Util.PersistentDataPath(LUA_PATH), true);
		}
		else if (type == FILE_TYPE_RESOURCE)
		{
			newPath = UtilCommon.FixPath(Util.PersistentDataPath(RESOURCE_PATH), true);
		}

		// srcPath keeps the caller's path because the copy and move branches overwrite path with
		// dstPath, and path is what gets recorded. Example: type lua with key a.lua records the
		// Lua folder path plus a.lua. With the null mothed nothing is moved and the caller's own
		// path is recorded.
		string srcPath = path;
		///把对应的文件存放到对应文件的仓库路径
		string dstPath = newPath + key;
		///操作成功与否的标识
		bool isSuccess = false;
		///使用了文件拷贝方式。将文件拷贝到仓库中。
		if (mothed == ADDFILE_MOTHED_COPY)
		{
			isSuccess = UtilCommon.CopyFile(srcPath, dstPath, true);
			//路径就设置为仓库路径
			path = dstPath;
		}
		else if (mothed == ADDFILE_MOTHED_MOVE)
		{
			isSuccess = UtilCommon.MoveFile(srcPath, dstPath);
			//路径就设置为仓库路径
			path = dstPath;
		}
		else if (mothed == ADDFILE_MOTHED_NULL)
		{
			isSuccess = true;
		}

		// A failed copy or move, or a mothed matching none of the three constants, returns false
		// here, so no entry is written for it.
		if (!isSuccess)
		{
			return false;
		}
		///设置仓库的文件路径
		SetFileData(type, key, path, md5);

		// Success only updates memory; SaveRepertory must follow for the entry to survive a
		// restart.
		return true;
	}

	/// <summary>
	/// 删除文件
	/// </summary>
	/// <param name="key">键值</param>
	/// <returns>是否成功</returns>
	public bool DelFile(string key)
	{
		///判断是否已经存在该文件
		if (!HasFile(key))
		{
			Debug.LogError("[AssetRepertory] DelFile not exsist:" + key);
			return false;
		}

		///获取指定文件的类型（lua文件或者资源文件）
		string type = GetFileType(key);
		///如果是lua文件则执行lua文件的删除
		if (type == FILE_TYPE_LUA)
		{
			return DelFileLua(key);
		}
		///如果是资源文件则执行资源文件的删除
		else if (type == FILE_TYPE_RESOURCE)
		{
			return DelFileResource(key);
		}
		else
		{
			// Reached when the stored type string matches neither constant; the entry is then left
			// in place.
			return false;
		}
	}

	/// <summary>
	/// 删除lua文件
	/// </summary>
	/// <param name="key">键值</param>
	/// <returns>是否成功</returns>
	private bool DelFileLua(string key)
	{
		///删除该路径下的文件
		if (!UtilCommon.DeleteFile(GetFilePath(key)))
		{
			// If the file cannot be deleted the entry is kept, so the record still lists it and
			// the call can be repeated.
			return false;
		}

		///移出该lua文件的仓库记录
		repe.luaFiles.Remove(key);
		return true;
	}

	/// <summary>
	/// 删除资源文件
	/// </summary>
	/// <param name="key">键值</param>
	/// <returns>是否成功</returns>
	private bool DelFileResource(string key)
	{
		string localPath = GetFilePath(key);
		///删除沙盒目录下的文件
		if (Util.IsFileInPersistentDataPath(localPath))
		{
			// Files outside the persistent data path are left on disk, and the DeleteFile result
			// is not checked, so this method drops the entry and returns true whenever it is
			// reached.
			UtilCommon.DeleteFile(localPath);
		}

		///移除该资源文件的仓库记录
		repe.resourceFiles.Remove(key);

		return true;
	}

	//=======================================

	/// <summary>
	/// 判断是否存在指定的key文件
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public bool HasFile(string key)
	{
		///如果是版本文件仓库为空
		return (repe == null ? false : (repe.luaFiles.ContainsKey(key) || repe.resourceFiles.ContainsKey(key)));
	}

	/// <summary>
	/// 获取指定key文件的文件类型
	/// </summary>
	/// <param name="key">键值</param>
	/// <returns>文件类型</returns>
	public string GetFileType(string key)
	{
		List<string> data = GetFileData(key);
		return (data == null ? null : data[0]);
	}

	/// <summary>
	/// 获得文件的指定路径
	/// </summary>
	/// <param name="key">键值</param>
	/// <returns>文件路径</returns>
	public string GetFilePath(string key)
	{
		List<string> data = GetFileData(key);
		return (data == null ? null : data[1]);
	}

	/// <summary>
	/// 获得文件key文件的md5加密值
	/// </summary>
	/// <param name="key">键值</param>
	/// <returns>MD5值</returns>
	public string GetFileMD5(string key)
	{
		List<string> data = GetFileData(key);
		return (data == null ? null : data[2]);
	}


	/// <summary>
	/// 获得指定KEY的完整信息
	/// </summary>
	/// <param name="key">键值</param>
	/// <returns>文件数据</returns>
	public List<string> GetFileData(string key)
	{
		// Lua entries are searched first, so a key present in both dictionaries resolves to its
		// Lua entry for type, path and MD5 alike.
		if (repe.luaFiles.ContainsKey(key))
		{
			return repe.luaFiles[key];
		}
		else if (repe.resourceFiles.ContainsKey(key))
		{
			return repe.resourceFiles[key];
		}
		return null;
	}

	/// <summary>
	/// 把指定key文件信息重新设置
	/// </summary>
	/// <param name="key">键值</param>
	/// <param name="path">路径</param>
	private void SetFileData(string type, string key, string path, string md5)
	{
		// This order fixes the indices the getters read: type at 0, path at 1 and MD5 at 2.
		List<string> data = new List<string>();
		data.Add(type);
		data.Add(path);
		data.Add(md5);

		if (type == FILE_TYPE_LUA)
		{
			// The indexer replaces any earlier entry under this key in the same dictionary. The
			// other dictionary is untouched, so one key added under both types keeps two entries.
			repe.luaFiles[key] = data;
		}
		else if (type == FILE_TYPE_RESOURCE)
		{
			repe.resourceFiles[key] = data;
		}
	}

	private string repertoryFilePath
	{
		get { return Util.PersistentDataPath(REPERTORY_FILE); }
	}


	/// <summary>
	/// 把Json字符串转换为对象
	/// </summary>
	/// <typeparam name="T">类型</typeparam>
	/// <param name="content">json字符串</param>
	/// <returns>转化好的对象</returns>
	public static T Json2Object<T>(string content)
	{
		return LitJson.JsonMapper.ToObject<T>(content);
	}
	/// <summary>
	/// 把对象转换成Json数据
	/// </summary>
	/// <typeparam name="T">类型</typeparam>
	/// <param name="obj">对象</param>
	/// <returns>转化好的Json字符串</returns>
	public static string Object2Json<T>(T obj)
	{
		return LitJson.JsonMapper.ToJson(obj);
	}

	/// <summary>
	/// 加载版本仓库文件
	/// </summary>
	/// <returns>是否成功</returns>
	private bool LoadRepertory()
	{
		// An existing file replaces repe wholesale; nothing already in memory is merged in.
		if (UtilCommon.IsFileExist(repertoryFilePath))
		{
			///将文件的数据读取出来
			string content = UtilCommon.ReadAllTextFromFile(repertoryFilePath);
			///把文件的数据化为Json数据
			repe = Json2Object<RepertoryFile>(content);
		}
		else
		{
			///repe指向一个实例化的RepertoryFile对象
			repe = new RepertoryFile();
			///保存该版本文件
			SaveRepertory();
		}
		// Always reports true: a missing file is not a failure, because an empty record is created
		// and written at once.
		return true;
	}

	/// <summary>
	/// 保存版本仓库文件
	/// </summary>
	public void SaveRepertory()
	{
		// If this runs before Init, it writes an empty record over any existing repertory.db. Init
		// afterwards skips loading because repe is then set.
		if (repe == null)
		{
			repe = new RepertoryFile();
		}
		string content = Object2Json<RepertoryFile>(repe);
		UtilCommon.WriteAllTextToFile(repertoryFilePath, content);
	}

	//=======================================


	/// <summary>
	/// 获得文件列表
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public Dictionary<string, string> GetFileList(string type)
	{
		// Builds a fresh map from key to MD5 (element 2 of each entry), so callers can compare it
		// with another list without touching the record.
		Dictionary<string, string> fileList = new Dictionary<string, string>();

		Dictionary<string, List<string>> files = null;
		if (type == FILE_TYPE_LUA)
		{
			files = repe.luaFiles;
		}
		else if (type == FILE_TYPE_RESOURCE)
		{
			files = repe.resourceFiles;
		}

		foreach (KeyValuePair<string, List<string>> pair in files)
		{
			string path = pair.Key;
			string md5 = pair.Value[2];
			fileList[path] = md5;
		}

		return fileList;
	}

	//=======================================
	/// <summary>
	/// 是否已经初始化
	/// </summary>
	public bool firstInited
	{
		get { return repe.firstInited; }
		set { repe.firstInited = value; }
	}

	/// <summary>
	/// 获取创始的游戏版本
	/// </summary>
	public string version
	{
		get { return repe.version; }
		set { repe.version = value; }
	}
	#endregion

}
