/*
 * Holds the game's configuration tables and looks up their rows by id. LoadAll uses
 * BinaryFormatter to deserialise eleven tables from TextAssets under Resources/BinConfigData, one
 * asset per table name, and stores each in its p_ field. It must run before any getter, because
 * every getter reads that table's Dict. Each table has a pair of accessors: a lookup that returns
 * the row or null, and a list that copies all the rows.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using WJExcelDataClass;


[System.Serializable]
public class DataManager : Singleton<DataManager>
{
    /// <summary>
    /// Each table field stays null until LoadAll sets it. It also stays null when the deserialised
    /// object is not of the field's type, because of the as cast.
    /// </summary>
    public map p_map;
    public mapElement p_mapElement;
    public mount p_mount;
    public bullet p_bullet;
    public monster p_monster;
    public skill p_skill;
    public model p_model;
    public effect p_effect;
    public answers p_answers;
    public role p_role;
    public questions p_questions;

    /// <summary>
    /// On a missing id, TryGetValue leaves item null, so the miss is logged and null is returned;
    /// callers must check for null. Every other ...ItemByID method follows the same steps on its
    /// own table.
    /// </summary>
    public mapItem GetMapItemByID(long id)
    {
        mapItem item = null;
        p_map.Dict.TryGetValue(id, out item);
        if(item == null)
        {
            Debug.LogError("can't find the id "+id+" in map");
        }
        return item;
    }
    /// <summary>
    /// Builds a new list on each call, in the dictionary's enumeration order, so changing the list
    /// does not change the table. The other ...ItemList methods work the same way.
    /// </summary>
    public List<mapItem> GetMapItemList()
    {
        List<mapItem> list = new List<mapItem>();
        foreach(var pair in p_map.Dict)
        {
            list.Add(pair.Value);
        }
        return list;
    }
    public mapElementItem GetMapElementItemByID(long id)
    {
        mapElementItem item = null;
        p_mapElement.Dict.TryGetValue(id, out item);
        if(item == null)
        {
            Debug.LogError("can't find the id "+id+" in mapElement");
        }
        return item;
    }
    public List<mapElementItem> GetMapElementItemList()
    {
        List<mapElementItem> list = new List<mapElementItem>();
        foreach(var pair in p_mapElement.Dict)
        {
            list.Add(pair.Value);
        }
        return list;
    }
    public mountItem GetMountItemByID(long id)
    {
        mountItem item = null;
        p_mount.Dict.TryGetValue(id, out item);
        if(item == null)
        {
            Debug.LogError("can't find the id "+id+" in mount");
        }
        return item;
    }
    public List<mountItem> GetMountItemList()
    {
        List<mountItem> list = new List<mountItem>();
        foreach(var pair in p_mount.Dict)
        {
            list.Add(pair.Value);
        }
        return list;
    }
    public bulletItem GetBulletItemByID(long id)
    {
        bulletItem item = null;
        p_bullet.Dict.TryGetValue(id, out item);
        if(item == null)
        {
            Debug.LogError("can't find the id "+id+" in bullet");
        }
        return item;
    }
    public List<bulletItem> GetBulletItemList()
    {
        List<bulletItem> list = new List<bulletItem>();
        foreach(var pair in p_bullet.Dict)
        {
            list.Add(pair.Value);
        }
        return list;
    }
    /// <summary>
    /// As with the other lookups, an unknown monster id gives one error log and a null result, not
    /// an exception.
    /// </summary>
    public monsterItem GetMonsterItemByID(long id)
    {
        monsterItem item = null;
        p_monster.Dict.TryGetValue(id, out item);
        if(item == null)
        {
            Debug.LogError("can't find the id "+id+" in monster");
        }
        return item;
    }
    public List<monsterItem> GetMonsterItemList()
    {
        List<monsterItem> list = new List<monsterItem>();
        foreach(var pair in p_monster.Dict)
        {
            list.Add(pair.Value);
        }
        return list;
    }
    public skillItem GetSkillItemByID(long id)
    {
        skillItem item = null;
        p_skill.Dict.TryGetValue(id, out item);
        if(item == null)
        {
            Debug.LogError("can't find the id "+id+" in skill");
        }
        return item;
    }
    public List<skillItem> GetSkillItemList()
    {
        List<skillItem> list = new List<skillItem>();
        foreach(var pair in p_skill.Dict)
        {
            list.Add(pair.Value);
        }
        return list;
    }
    public modelItem GetModelItemByID(long id)
    {
        modelItem item = null;
        p_model.Dict.TryGetValue(id, out item);
        if(item == null)
        {
            Debug.LogError("can't find the id "+id+" in model");
        }
        return item;
    }
    public List<modelItem> GetModelItemList()
    {
        List<modelItem> list = new List<modelItem>();
        foreach(var pair in p_model.Dict)
        {
            list.Add(pair.Value);
        }
        return list;
    }
    public effectItem GetEffectItemByID(long id)
    {
        effectItem item = null;
        p_effect.Dict.TryGetValue(id, out item);
        if(item == null)
        {
            Debug.LogError("can't find the id "+id+" in effect");
        }
        return item;
    }
    public List<effectItem> GetEffectItemList()
    {
        List<effectItem> list = new List<effectItem>();
        foreach(var pair in p_effect.Dict)
        {
            list.Add(pair.Value);
        }
        return list;
    }
    public answersItem GetAnswersItemByID(long id)
    {
        answersItem item = null;
        p_answers.Dict.TryGetValue(id, out item);
        if(item == null)
        {
            Debug.LogError("can't find the id "+id+" in answers");
        }
        return item;
    }
    public List<answersItem> GetAnswersItemList()
    {
        List<answersItem> list = new List<answersItem>();
        foreach(var pair in p_answers.Dict)
        {
            list.Add(pair.Value);
        }
        return list;
    }
    public roleItem GetRoleItemByID(long id)
    {
        roleItem item = null;
        p_role.Dict.TryGetValue(id, out item);
        if(item == null)
        {
            Debug.LogError("can't find the id "+id+" in role");
        }
        return item;
    }
    public List<roleItem> GetRoleItemList()
    {
        List<roleItem> list = new List<roleItem>();
        foreach(var pair in p_role.Dict)
        {
            list.Add(pair.Value);
        }
        return list;
    }
    /// <summary>
    /// Question rows are fetched the same way; a null Dict field here means LoadAll has not run.
    /// </summary>
    public questionsItem GetQuestionsItemByID(long id)
    {
        questionsItem item = null;
        p_questions.Dict.TryGetValue(id, out item);
        if(item == null)
        {
            Debug.LogError("can't find the id "+id+" in questions");
        }
        return item;
    }
    public List<questionsItem> GetQuestionsItemList()
    {
        List<questionsItem> list = new List<questionsItem>();
        foreach(var pair in p_questions.Dict)
        {
            list.Add(pair.Value);
        }
        return list;
    }

    /// <summary>
    /// The tables load one after another. An exception in any Load stops the remaining assignments
    /// and leaves those fields as they were.
    /// </summary>
    public void LoadAll()
    {
        // The string passed to Load is the asset name under BinConfigData. The deserialised type
        // must match the cast, or the field becomes null.
        p_map = Load("map") as map;
        p_mapElement = Load("mapElement") as mapElement;
        p_mount = Load("mount") as mount;
        p_bullet = Load("bullet") as bullet;
        p_monster = Load("monster") as monster;
        p_skill = Load("skill") as skill;
        p_model = Load("model") as model;
        p_effect = Load("effect") as effect;
        p_answers = Load("answers") as answers;
        p_role = Load("role") as role;
        p_questions = Load("questions") as questions;
    }

    /// <summary>
    /// Returns the deserialised object untyped; each caller in LoadAll casts it with as.
    /// </summary>
    object Load(string name)
    {
        BinaryFormatter bf = new BinaryFormatter();
        object data = null;
        // Resources.Load returns null when the asset is missing, and reading .bytes then throws.
        Stream ms = new MemoryStream((Resources.Load<TextAsset>("BinConfigData/" + name)).bytes);
        data = bf.Deserialize(ms);
        ms.Close();
        return data;
    }

}
