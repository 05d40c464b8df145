/*
 * Battle screen that turns the virtual stick into move events every frame, fills one status item
 * per player, and tracks a boss health bar. Hit and sp events are registered while the screen is
 * enabled, through the base class hooks. Init hides the boss part, and InitBoss must run before
 * hits start lowering the boss bar. The buttons only forward their clicks as named events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BattleUI : BaseUI
{
    public GameObject playerItem;
    public Transform playerItemParent;
    public GameObject bossPart;
    public Image bossIcon;
    public Image bossHpImg;
    public GameObject guideGo;
    public Image skillImage;
    public Image skillCdImage;
    public EasyTouchMove touch;

    /// <summary>
    /// Boss health is mirrored locally: InitBoss sets it from the model, hit events lower it, and
    /// it is divided by the table maximum for the bar.
    /// </summary>
    long bossHp_;
    long bossMaxHp_;
    /// <summary>
    /// Stays null until InitBoss runs, which is how hit events are ignored while no boss is shown.
    /// </summary>
    BaseObjModel bossData_;

    public override void RegistEvent()
    {
        base.RegistEvent();
        EventManager.Regist<BaseObject, long>("objBeHit", OnObjectBeHit);
        EventManager.Regist<Player, float>("UpdateSp", OnUpdateSp);
    }

    public override void UnRegistEvent()
    {
        base.UnRegistEvent();
        EventManager.UnRegist<BaseObject, long>("objBeHit", OnObjectBeHit);
        EventManager.UnRegist<Player, float>("UpdateSp", OnUpdateSp);
    }

    void Update()
    {
        CheckMove();
    }

    /// <summary>
    /// Sends one idle event when the stick is centred. Otherwise it sends one or two move events,
    /// because a diagonal can count as both horizontal and vertical.
    /// </summary>
    void CheckMove()
    {
        float h = touch.Horizontal;
        float v = touch.Vertical;

        // A centred stick means idle, and that event is sent on each frame the stick stays there.
        if(v == 0 && h == 0)
        {
            Idle();
            return;
        }

        if (v == 0)
        {
            if (h > 0)
            {
                MoveRight();
            }
            if (h < 0)
            {
                MoveLeft();
            }
        }
        else
        {
            if (h == 0)
            {
                if (v > 0)
                {
                    MoveUp();
                }
                if (v < 0)
                {
                    MoveDown();
                }
            }
            else
            {
                // hF keeps the sign of h and vF keeps the sign of v. A direction counts as
                // horizontal when |h| is more than half of |v|, and as vertical when |h| is under
                // twice |v|, so the two ranges overlap. For example, h 0.8 and v 0.4 give only
                // right, h 0.5 and v 0.5 give right and up, and h 0.3 and v 0.6 give only up.
                float hF = h / Mathf.Abs(v);
                float vF = Mathf.Abs(h) / v;
                if (hF > 0.5)
                {
                    MoveRight();
                }
                if (hF < -0.5)
                {
                    MoveLeft();
                }
                if (vF < 2 && vF > 0)
                {
                    MoveUp();
                }
                if (vF > -2 && vF < 0)
                {
                    MoveDown();
                }
            }
        }
    }

    public void Init()
    {
        InitPlayers();
        bossPart.SetActive(false);
        bossData_ = null;
        guideGo.SetActive(false);
    }

    void InitPlayers()
    {
        // Hiding every existing item first leaves any items beyond the current player count
        // hidden.
        ClearPlayerItems();
        List<PlayerModel> plyaerDatas =  Singleton<ObjectManager>.Instance.GetPlayerDatas();
        for(int i = 0; i < plyaerDatas.Count; i++)
        {
            Transform child;
            // Existing children are reused by position and only the shortfall is instantiated from
            // the template, so the pool grows to the largest player count seen.
            if (i < playerItemParent.childCount)
            {
                child = playerItemParent.GetChild(i);
            }
            else
            {
                child = GameObject.Instantiate(playerItem).transform;
            }
            Tools.SetParent(child.gameObject, playerItemParent, true);
            child.gameObject.SetActive(true);
            child.GetComponent<PlayerInfoItem>().Init(plyaerDatas[i]);

            // The skill button icon comes from the role of the local player.
            if (plyaerDatas[i].isSelf)
            {
                WJExcelDataClass.roleItem data = Singleton<DataManager>.Instance.GetRoleItemByID(plyaerDatas[i].Id);
                skillImage.sprite = Resources.Load<Sprite>("Art/SkillIcon/" + data.skill_image);
            }
        }
    }

    public void InitBoss(BaseObjModel data)
    {
        bossPart.SetActive(true);
        WJExcelDataClass.monsterItem monsterData = Singleton<DataManager>.Instance.GetMonsterItemByID(data.Id);
        bossIcon.sprite = Resources.Load<Sprite>("Art/Icon/" + monsterData.icon);
        bossIcon.SetNativeSize();
        bossHp_ = data.hp;
        // Current health comes from the model and the maximum from the monster table, so a boss
        // entering with 300 of 1200 shows a quarter bar.
        bossMaxHp_ = monsterData.hp;
        bossData_ = data;
        bossHpImg.fillAmount = (float)bossHp_ / bossMaxHp_;
    }

    void MoveLeft()
    {
        EventManager.Send("OnMoveleft");
    }

    void MoveRight()
    {
        EventManager.Send("OnMoveRight");
    }

    void MoveUp()
    {
        EventManager.Send("OnMoveUp");
    }

    void MoveDown()
    {
        EventManager.Send("OnMoveDown");
    }

    void Idle()
    {
        EventManager.Send("OnIdle");
    }

    public void OnClickBtnSkillA()
    {
        EventManager.Send("OnBtnSkillAClick");
    }

    public void OnClickBtnSkillB()
    {
        EventManager.Send("OnBtnSkillBClick");
    }

    public void OnClickBtnSkillSpecial()
    {
        EventManager.Send("OnBtnSkillSpecialClick");
    }

    public void OnClickBtnJump()
    {
        EventManager.Send("OnBtnJumpClick");
    }

    public void OnClickBtnReturn()
    {
        EventManager.Send("OnReturnBtnClick");
    }

    void OnObjectBeHit(BaseObject obj, long damage)
    {
        // Once a boss has been set, a hit on any monster flagged as boss lowers this bar.
        if(bossData_ != null)
        {
            if (obj.ObjType == ObjectType.monster)
            {
                if ((obj as Monster).IsBoss)
                {
                    bossHp_ -= damage;
                    // Clamped at zero so the fill never goes negative.
                    if (bossHp_ < 0)
                    {
                        bossHp_ = 0;
                    }
                    bossHpImg.fillAmount = (float)bossHp_ / bossMaxHp_;
                }
            }
        }
    }

    void ClearPlayerItems()
    {
        for (int i = 0; i < playerItemParent.childCount; i++)
        {
            playerItemParent.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void SetGuideActive(bool value)
    {
        guideGo.SetActive(value);
    }

    void OnUpdateSp(Player player, float sp)
    {
        if (player.IsSelf)
        {
            // The overlay shrinks as sp rises: with no sp it covers the whole icon, at half of
            // player_max_sp it covers half, and at full sp it is gone.
            skillCdImage.fillAmount = (1 - sp / Common.player_max_sp);
        }
    }

    public override void Clear()
    {
        // Moves the touch control back to its local origin before the screen is hidden.
        touch.transform.localPosition = Vector3.zero;
        base.Clear();
    }
}
