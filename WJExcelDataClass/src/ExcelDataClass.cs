/*
 * Holds table data as plain serializable classes in pairs: a row class whose public fields carry
 * one record, and a container whose Dict maps a long key to rows of that type. No method here
 * reads, parses or checks any field, so every string stays raw text and every int flag is just a
 * number; meaning is given only by the code that fills or reads the rows. The containers share no
 * state and need no call order, and each Dict starts empty when constructed with new.
 */
using System;
using System.Collections.Generic;

namespace WJExcelDataClass
{
    #region 地图相关
    /// <summary>
    /// Every field is public so field-based serializers can see it; a field never set keeps its
    /// default, null for strings and 0 for numbers, so readers must allow for null in room1 through
    /// room4, other_obj or mount.
    /// </summary>
    [Serializable]
    public class mapItem
    {
        public long id;
        public string down_bg;
        public string road_limit;
        public string rooms;
        public string player_pos;
        public int is_bossMap;
        public string bg;
        public string bg_sound;
        public string room1;
        public string room2;
        public string room3;
        public string room4;
        public string other_obj;
        public string mount;
    }

    [Serializable]
    public class map
    {
        /// <summary>
        /// Nothing ties the key to the row's own id field, so code filling the dictionary must keep
        /// them equal if lookups rely on it. Indexing an absent key throws KeyNotFoundException,
        /// TryGetValue returns false instead, and Add with a duplicate key throws
        /// ArgumentException.
        /// </summary>
        public Dictionary<long, mapItem> Dict = new Dictionary<long, mapItem>();
    }

    /// <summary>
    /// Like every row class in this file it has no constructor or logic, only fields, so any range
    /// or format rule for type or add_num lives in the consuming code.
    /// </summary>
    [Serializable]
    public class mapElementItem
    {
        public long id;
        public string desc;
        public string model;
        public int type;
        public long add_num;
        public string inside_item;
        public string behit_sound;
    }

    [Serializable]
    public class mapElement
    {
        public Dictionary<long, mapElementItem> Dict = new Dictionary<long, mapElementItem>();
    }
    #endregion

    #region 坐骑相关

    /// <summary>
    /// model_id is a long, the same type as the Dict keys, so it can index a long-keyed table
    /// without conversion, whereas attack_skill is a string and would need parsing first.
    /// </summary>
    [Serializable]
    public class mountItem
    {
        public long id;
        public string name;
        public long model_id;
        public string attack_skill;
        public int is_farAtack;

    }
    [Serializable]
    public class mount
    {
        public Dictionary<long, mountItem> Dict = new Dictionary<long, mountItem>();
    }
    #endregion

    #region 怪物子弹特效
    /// <summary>
    /// Mixes float timings such as life and explode_time with int flags such as follow_obj and
    /// is_die_onhit; unset floats read as 0, and a flag's allowed values are whatever the reading
    /// code checks.
    /// </summary>
    [Serializable]
    public class bulletItem
    {
        public long id;
        public string name;
        public string model;
        public int type;
        public int damage;
        public string damage_times;
        public long warning_effect;
        public float effect_create_time;
        public float create_time;
        public string offset;
        public float life;
        public float attake_area;
        public int follow_obj;
        public int is_die_onhit;
        public int effect;
        public int attack_type;
        public float explode_time;
        public int is_shake;
    }
    [Serializable]
    public class bullet
    {
        public Dictionary<long, bulletItem> Dict = new Dictionary<long, bulletItem>();
    }
    #endregion

    #region 怪物相关
    /// <summary>
    /// hp is a long rather than an int, so values above 2,147,483,647 fit without overflow.
    /// </summary>
    [Serializable]
    public class monsterItem
    {
        public long id;
        public string name;
        public string icon;
        public int question_type;
        public long hp;
        public long model_id;
        public int kind;
        public string ride_attack_skill;//骑宠技能
        public string attack_skill;
        public int is_farAtack;
        public int type;
        public string defend_bullete_effect;
        public long be_attack_effect;
        public float size;
    }
    [Serializable]
    public class monster
    {
        public Dictionary<long, monsterItem> Dict = new Dictionary<long, monsterItem>();
    }
    #endregion

    #region 技能相关

    /// <summary>
    /// bullet is kept as a string while effect_id is a long, so only effect_id can serve directly
    /// as a Dict key.
    /// </summary>
    [Serializable]
    public class skillItem
    {
        public long id;
        public string name;
        public string des;
        public string bullet;
        public long effect_id;
        public int buff;
        public float buff_time;
        public string sound;
        public string animate;
        public string animate_name;
        public float offset;
        public int type;
        public string call_monster;
        public int question_type;
    }
    [Serializable]
    public class skill
    {
        public Dictionary<long, skillItem> Dict = new Dictionary<long, skillItem>();
    }

    #endregion

    #region 模型相关
    [Serializable]
    public class modelItem
    {
        public long id;
        public string name;
        public string model;
        public int die_type;
        public string attack_sound;
        public string behit_sound;
        public string die_sound;

    }
    [Serializable]
    public class model
    {
        public Dictionary<long, modelItem> Dict = new Dictionary<long, modelItem>();
    }
    #endregion

    #region 特效相关

    /// <summary>
    /// time is a float but offset is a string, so offset gets no numeric handling here.
    /// </summary>
    [Serializable]
    public class effectItem
    {
        public long id;
        public string desc;
        public string model;
        public float time;
        public string offset;
    }
    [Serializable]
    public class effect
    {
        public Dictionary<long, effectItem> Dict = new Dictionary<long, effectItem>();
    }
    #endregion

    #region 答案
    [Serializable]
    public class answersItem
    {
        public long id;
        public string answer;
        public string answer_pic;
    }
    [Serializable]
    public class answers
    {
        public Dictionary<long, answersItem> Dict = new Dictionary<long, answersItem>();
    }
    #endregion

    #region 主角
    /// <summary>
    /// Most skill_ fields are longs, but skill_image, skill_quanji and skill_jiaoti are strings, so
    /// a reader cannot treat all skill fields alike.
    /// </summary>
    [Serializable]
    public class roleItem
    {
        public long id;
        public string name;
        public long model_id;
        public string icon;
        public string skill_image;
        public long hp;
        public long skill_attack;
        public long skill_jump_attack;
        public long skill_ride_attack;
        public long skill_special;
        public string skill_quanji;
        public string skill_jiaoti;
        public long skill_run_attackA;
        public long skill_run_attackB;
        public long skill_handup_attackA;
        public long skill_handup_attackB;
        public long skill_falldown_attackB;
        public long be_attack_effect;
    }
    [Serializable]
    public class role
    {
        public Dictionary<long, roleItem> Dict = new Dictionary<long, roleItem>();
    }
    #endregion

    #region 题目
    /// <summary>
    /// answer_list and corect_answer are strings, not long keys, so they need converting before any
    /// use as a Dict key.
    /// </summary>
    [Serializable]
    public class questionsItem
    {
        public long id;
        public int type;
        public string desc;
        public string pic;
        public string answer_list;
        public string corect_answer;
    }
    [Serializable]
    public class questions
    {
        public Dictionary<long, questionsItem> Dict = new Dictionary<long, questionsItem>();
    }
    #endregion
}
