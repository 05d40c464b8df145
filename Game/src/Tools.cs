/*
 * Static helpers shared across the game: instantiating and reparenting objects with reset local
 * transforms, reusing inactive children as a small pool, iTween moves, file and path utilities
 * that log failures and return false instead of throwing, and lookups into DataManager tables for
 * map elements, questions, effects and sprites. No state is kept, so every call reads the
 * singletons or the file system at that moment. Path helpers turn backslashes into "/" so that
 * GetFiles results can be fed to FixPath and CombinePath.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine.UI;

public class Tools : MonoBehaviour
{
    public static GameObject CreateGameObject(GameObject pre,Transform parent)
    {
        // Instantiates the prefab, attaches it under parent, then resets local position to the
        // parent's origin and local scale to 1, whether or not the object is a UI element.
        GameObject go = GameObject.Instantiate(pre);
        go.transform.SetParent(parent);
        RectTransform goTrans = go.GetComponent<RectTransform>();
        if(goTrans != null)
        {
            goTrans.localPosition = Vector3.zero;
            goTrans.localScale = Vector3.one;
        }
        else
        {
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
        return go;
    }

    public static void SetParent(GameObject obj,Transform parent,bool isChangeScale = false)
    {
        // Expects obj to carry a RectTransform; local position and rotation are always reset,
        // while local scale is kept unless isChangeScale is set.
        obj.transform.SetParent(parent);
        RectTransform objTrans = obj.GetComponent<RectTransform>();
        objTrans.localPosition = Vector3.zero;
        objTrans.localEulerAngles = Vector3.zero;
        if(isChangeScale)
        {
            objTrans.localScale = Vector3.one;
        }
    }

    public static void HideChildren(Transform parent)
    {
        // Deactivates every direct child so that CreateChildObj can later reuse them instead of
        // instantiating new ones.
        for (int i = 0; i < parent.childCount;i++ )
        {
            parent.GetChild(i).gameObject.SetActive(false);
        }
    }

    public static GameObject CreateChildObj(GameObject pre, Transform parent)
    {
        GameObject obj = null;
        // The loop does not stop early, so the last inactive child in sibling order is the one
        // reused; a new instance is made only when all children are active.
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject child = parent.GetChild(i).gameObject;
            if(child.activeSelf == false)
            {
                obj = child;
            }
        }
        if(obj == null)
        {
            obj = CreateGameObject(pre, parent);
        }
        obj.SetActive(true);
        return obj;
    }

	public static void MoveTo(GameObject target, Vector3 pos, float time, Action callback)
    {
        // The callback is handed to iTween as the oncomplete handler, so it runs when the move
        // over time seconds finishes.
        iTween.MoveTo(target, iTween.Hash("position", pos, "time", time, "oncomplete", callback));
    }

    internal static ObjectType GetObjTypeByMapElemtId(long id)
    {
        WJExcelDataClass.mapElementItem item = Singleton<DataManager>.Instance.GetMapElementItemByID(id);
        // Maps the table's type column: 0 other, 1 stone, 2 addHp_item, 3 barrel, and any other
        // value falls back to stone.
        switch (item.type)
        {
            case 0:
                return ObjectType.other;
            case 1:
                return ObjectType.stone;
            case 2:
                return ObjectType.addHp_item;
            case 3:
                return ObjectType.barrel;
            default:
                return ObjectType.stone;
        }
        
    }

    #region file
    public static string ReadAllTextFromFile(string path)
    {
        return File.ReadAllText(path);
    }

    public static void WriteAllTextToFile(string path, string content)
    {
        // File.WriteAllText needs the containing folder to exist, so it is created first.
        string dir = Path.GetDirectoryName(path);
        if(!IsDirectoryExist(dir))
        {
            CreateDirectory(dir);
        }
        File.WriteAllText(path, content);
    }

    public static bool IsFileExist(string path)
    {
        return File.Exists(path);
    }

    public static bool IsDirectoryExist(string path)
    {
        return Directory.Exists(path);
    }

    public static bool CreateDirectory(string path)
    {
        bool result = true;
        try
        {
            // Directory.CreateDirectory does nothing when the folder already exists, so this only
            // returns false when an exception is raised.
            Directory.CreateDirectory(path);
        }
        catch(Exception e)
        {
            Debug.LogError(string.Format("create directory fail {0}", e.ToString()));
            result = false;
        }
        return result;
    }

    public static bool DeleteDirectory(string path)
    {
        bool result = true;
        try
        {
            Directory.Delete(path, true);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("create directory fail {0}", e.ToString()));
            result = false;
        }
        return result;
    }

    public static FileStream CreateFile(string path)
    {
        return File.Create(path);
    }

    public static string[] GetFiles(string path, string searchPattern = "", bool isFullPath = true)
    {
        if(searchPattern == "")
        {
            searchPattern = "*";
        }
        // Searches recursively through all subfolders; an empty pattern becomes "*" so every file
        // is returned.
        string[] files = Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories);
        for(int i = 0; i < files.Length; i++)
        {
            if (isFullPath)
            {
                // Full paths are kept and only their separators are normalized to "/".
                files[i] = files[i].Replace("\\", "/");
            }
            else
            {
                // Strips the root prefix and the slash after it, e.g. root "C:/data" and file
                // "C:/data/a/b.txt" give "a/b.txt". Assumes each result starts with path exactly as
                // passed.
                files[i] = files[i].Substring(path.Length, files[i].Length - path.Length);
                files[i] = Tools.FixPath(files[i], false);
            }
        }
        return files;
    }

    public static bool CopyFile(string sourcePath, string targetPath, bool isRewrite = true)
    {
        if(!IsFileExist(sourcePath))
        {
            return false;
        }
        bool result = true;
        try
        {
            // The target is deleted and its folder created before copying, so the copy works even
            // when the destination folder does not exist yet.
            if(IsFileExist(targetPath))
            {
                DeleteFile(targetPath);
            }
            CreateDirectory(Path.GetDirectoryName(targetPath));

            File.Copy(sourcePath, targetPath, isRewrite);
        }
        catch(Exception e)
        {
            Debug.LogError(string.Format("copy file fail {0}", e.ToString()));
            result = false;
        }
        return result;
    }

    public static bool DeleteFile(string path)
    {
        if(!IsFileExist(path))
        {
            return false;
        }
        bool result = true;
        try
        {
            File.Delete(path);
        }
        catch(Exception e)
        {
            Debug.LogError(string.Format("delete file fail {0}", e.ToString()));
            result = false;
        }
        return result;
    }

    public static bool MoveFile(string sourcePath, string targetPath)
    {
        bool result = true;
        try
        {
            // File.Move raises an exception when the destination already exists, so any existing
            // target is deleted first.
            if (IsFileExist(targetPath))
            {
                DeleteFile(targetPath);
            }
            CreateDirectory(Path.GetDirectoryName(targetPath));

            File.Move(sourcePath, targetPath);
        }
        catch (Exception e)
        {
            Debug.LogError(string.Format("move file fail {0}", e.ToString()));
            result = false;
        }
        return result;
    }
    #endregion

    public static string FixPath(string path, bool isFirstPart = true)
    {
        // Backslashes always become "/". With isFirstPart a trailing "/" is added, e.g. "a\b"
        // becomes "a/b/"; without it a leading "/" is removed.
        path = path.Replace("\\", "/");
        if (isFirstPart)
        {
            if (!path.EndsWith("/"))
            {
                path = path + "/";
            }
        }
        else if (path.StartsWith("/"))
        {
            path = path.Substring(1, path.Length - 1);
        }
        return path;
    }

    public static string CombinePath(string p1, string p2)
    {
        // Joins with exactly one slash at the seam: "a/" + "/b" and "a" + "b" both give "a/b", and
        // when exactly one side has the slash the two parts are simply concatenated.
        bool p1EndsWithSlash = p1.EndsWith("/");
        bool p2StartsWithSlash = p2.StartsWith("/");
        if (p1EndsWithSlash && p2StartsWithSlash)
        {
            return p1 + FixPath(p2, false);
        }
        else if (!p1EndsWithSlash && !p2StartsWithSlash)
        {
            return p1 + "/" + p2;
        }
        else
        {
            return p1 + p2;
        }
    }

    public static void CreateEffect(long modelId,Vector3 pos,Charater master=null,Action<BaseObject> callBack = null)
    {
        // A model id of zero or below means there is no effect, so nothing is spawned and callBack
        // is never called.
        if (modelId <= 0)
        {
            return;
        }

        EffectModel em = new EffectModel();
        // The effect gets a client-side id from SceneService and is flagged as a client object;
        // SceneService builds it and passes the result to callBack.
        em.ObjId = ManagerTemplate<SceneService>.Instance.PopClientUID();
        em.objType = ObjectType.effect;
        em.pos = pos;
        em.Id = modelId;
        em.master = master;
        em.isClientObj = true;
        ManagerTemplate<SceneService>.Instance.AddSceneObj(em,callBack);
    }

    public static long GetQuestionId(long skillId)
    {
        int type = Singleton<DataManager>.Instance.GetSkillItemByID(skillId).question_type;
        // A question_type of 0 means the skill has no question, and 0 is returned.
        if (type == 0)
        {
            return 0;
        }
        List<WJExcelDataClass.questionsItem> list = GetQuestionListByType(Singleton<DataManager>.Instance.GetSkillItemByID(skillId).question_type);
        // Random.Range with int arguments excludes the upper bound, so the index falls between 0
        // and Count - 1.
        return list[UnityEngine.Random.Range(0, list.Count)].id;
    }

    public static List<WJExcelDataClass.questionsItem> GetQuestionListByType(int question_type)
    {
        // Filters the whole question table by type while keeping table order.
        List<WJExcelDataClass.questionsItem> list = new List<WJExcelDataClass.questionsItem>();
        List<WJExcelDataClass.questionsItem> list_all = Singleton<DataManager>.Instance.GetQuestionsItemList();
        for(int i = 0; i < list_all.Count; i++)
        {
            if(list_all[i].type == question_type)
            {
                list.Add(list_all[i]);
            }
        }
        return list;
    }

    public static long GetQuestionIdByBoss(long bossId,int index)
    {
        int type = Singleton<DataManager>.Instance.GetMonsterItemByID(bossId).question_type;
        List<WJExcelDataClass.questionsItem> list_all = Singleton<DataManager>.Instance.GetQuestionsItemList();
        // index counts from 1 among questions of the boss's type in table order, so index 2
        // returns the second matching question; 0 is returned when fewer than index questions
        // match.
        int sum_i = 1;
        for (int i = 0; i < list_all.Count; i++)
        {
            if (list_all[i].type == type)
            {
                if(sum_i == index)
                {
                    return list_all[i].id;
                }
                sum_i = sum_i + 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// 预先创建子弹危险区域
    /// </summary>
    public static void CreateBulletWarning(long bulletId,Vector3 pos)
    {
        WJExcelDataClass.bulletItem item = Singleton<DataManager>.Instance.GetBulletItemByID(bulletId);
        // Bullets whose warning_effect is zero or below show no warning; otherwise the effect is
        // spawned at pos with no master.
        if(item.warning_effect <= 0)
        {
            return;
        }
        CreateEffect(item.warning_effect, pos);
    }

    public static Sprite GetScoreLevelSprite(int score)
    {
        string name = "xuezha";
        // The thresholds are checked in ascending order, so the highest one reached wins: 85
        // passes 60 and 80 but not 90 and gives "xueba", and anything below 60 stays "xuezha".
        if(score >= 60)
        {
            name = "hunzi";
        }
        if (score >= 80)
        {
            name = "xueba";
        }
        if (score >= 90)
        {
            name = "xueshen";
        }
        return Resources.Load<Sprite>("Art/UI/BattleResultUI/" + name);
    }

    public static void SetIconSprite(Image iconImg,long roleId)
    {
        // The sprite file is named by the role table's icon column, and SetNativeSize resizes the
        // Image to the sprite's pixel size.
        iconImg.sprite = Resources.Load<Sprite>("Art/UI/SelectRoleUI/" + Singleton<DataManager>.Instance.GetRoleItemByID(roleId).icon);
        iconImg.SetNativeSize();
    }
}
