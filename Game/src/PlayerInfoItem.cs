/*
 * Status panel for one player in battle. Init binds it to a player model and loads the icon, the
 * skill icon and the starting health. From then on, global events for hits, heals, sp updates and
 * players leaving adjust it when they carry the bound player's id. Health is tracked locally, kept
 * between zero and the role table maximum, and shown as a fill fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoItem : MonoBehaviour
{
    public Image icon;
    public Image hp;
    public Image spImg;
    public Image skillIconImg;
    /// <summary>
    /// Set by Init; each handler does nothing while it is null.
    /// </summary>
    PlayerModel data_;
    /// <summary>
    /// hp_ and sp_ are local copies updated from events, and maxHp_ is the role table maximum used
    /// as the bar's denominator.
    /// </summary>
    long hp_;
    long maxHp_;
    float sp_;
    /// <summary>
    /// Subscribed from Start until OnDestroy rather than on enable, so an item hidden after it has
    /// started keeps receiving events.
    /// </summary>
    public void Start()
    {
        EventManager.Regist<BaseObject, long>("objBeHit", OnObjectBeHit);
        EventManager.Regist<BaseObject, long>("addHp", OnObjectAddHp);
        EventManager.Regist<long>("PlayerLeaveRoom", OnHidePlayerInfo);
        EventManager.Regist<Player, float>("UpdateSp", OnUpdateSp);
    }

    public void OnDestroy()
    {
        EventManager.UnRegist<BaseObject, long>("objBeHit", OnObjectBeHit);
        EventManager.UnRegist<BaseObject, long>("addHp", OnObjectAddHp);
        EventManager.UnRegist<long>("PlayerLeaveRoom", OnHidePlayerInfo);
        EventManager.UnRegist<Player, float>("UpdateSp", OnUpdateSp);
    }

    public void Init(PlayerModel data)
    {
        data_ = data;
        WJExcelDataClass.roleItem roleData = Singleton<DataManager>.Instance.GetRoleItemByID(data.Id);
        hp_ = data.hp;
        maxHp_ = roleData.hp;
        // A player starting at 450 with a role maximum of 600 shows a 0.75 bar.
        hp.fillAmount = (float)hp_ / maxHp_;
        sp_ = 0;
        icon.sprite = Resources.Load<Sprite>("Art/Icon/" + roleData.icon);
        icon.SetNativeSize();
        skillIconImg.sprite = Resources.Load<Sprite>("Art/UI/BattleUI/" + roleData.skill_image);
        skillIconImg.SetNativeSize();
    }

    void OnObjectBeHit(BaseObject obj, long damage)
    {
        if(data_ == null)
        {
            return;
        }

        // Events are matched by object id, so only hits on the bound player change this bar.
        if(data_.ObjId == obj.ObjId)
        {
            hp_ -= damage;
            if(hp_ < 0)
            {
                // Clamped at zero so the fill never drops below empty.
                hp_ = 0;
            }
            hp.fillAmount = (float)hp_ / maxHp_;
        }
    }

    void OnObjectAddHp(BaseObject obj, long addNum)
    {
        if (data_ == null)
        {
            return;
        }

        if (data_.ObjId == obj.ObjId)
        {
            hp_ += addNum;
            if (hp_ > maxHp_)
            {
                // Capped at the role maximum: 550 plus a heal of 100 against a maximum of 600
                // stays at 600, a full bar.
                hp_ = maxHp_;
            }
            hp.fillAmount = (float)hp_ / maxHp_;
        }
    }

    /// <summary>
    /// Like the hit and heal handlers, this one and OnUpdateSp ignore events that come before Init.
    /// </summary>
    void OnHidePlayerInfo(long playerId)
    {
        if (data_ != null && playerId == data_.ObjId)
        {
            // The item is only hidden here, and a later Init on the same item binds it again.
            gameObject.SetActive(false);
        }
    }

    void OnUpdateSp(Player player, float sp)
    {
        if (data_ != null && player.ObjId == data_.ObjId)
        {
            sp_ = sp;
            // With player_max_sp as the denominator, sp at half of it shows a half-filled bar.
            spImg.fillAmount = sp_ / Common.player_max_sp;
        }
    }
}
