/*
 * A player's head icon that sits beside one of four answer slots in the quiz and moves between
 * them. The local player's up and down keys pick the neighbouring slot, wrapping around, and send
 * that choice through AnswerQuestionService. The icon moves only when an "OnSelectAnswer" event
 * names this player, and it is then reparented under that slot's "headNode". Init must run before
 * Update or the event handler, since both use the player and the slot list, and StopAnswer ends
 * key input for good.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnswerQuetionPlayerItem : MonoBehaviour {
    ///选择的问题答案索引
    private int selectedAnswerIndex_;

    private Player player_;

    private List<Transform> answerTrans_;

    /// <summary>
    /// Once true, Update ignores keys until Init sets it false again.
    /// </summary>
    private bool isStopAnswer_;

    public void Init(Player player,List<Transform> answerTrans) {
        isStopAnswer_ = false;
        player_ = player;
        answerTrans_ = answerTrans;
        var role = Singleton<DataManager>.Instance.GetRoleItemByID(player.Data.Id);
        transform.GetComponent<Image>().sprite = Resources.Load<Sprite>($"Art/Icon/{role.icon}");
        // Each item asks for slot 0 at start, so the icon appears under the first answer once the
        // matching event arrives.
        selectedAnswerIndex_ = 0;
        SelectAnswer(selectedAnswerIndex_);
    }

    #region Event
    /// <summary>
    /// Registered only while active; QuestionUI.Clear deactivates items, so hidden items stop
    /// reacting to selections.
    /// </summary>
    void OnEnable() {
        EventManager.Regist<long, int>("OnSelectAnswer", OnSelectAnswer);
    }

    void OnDisable() {
        EventManager.UnRegist<long, int>("OnSelectAnswer", OnSelectAnswer);
    }
    #endregion

    void Update() {
        if (isStopAnswer_)
            return;
        if (player_ == null)
            return;
        // Remote players' icons move only through events, never through this device's keys.
        if (!player_.IsSelf)
            return;

        //向上
        if(Input.GetKeyDown(KeyCode.UpArrow)){
            var index = selectedAnswerIndex_ - 1;
            // Wraps upward over four slots, e.g. from index 0: 0 - 1 = -1, which becomes 3.
            if(index < 0)
                index = 3;
            SelectAnswer(index);
        }

        //向下
        if(Input.GetKeyDown(KeyCode.DownArrow)){
            var index = selectedAnswerIndex_ + 1;
            // Wraps downward over four slots, e.g. from index 3: 3 + 1 = 4, which becomes 0.
            if(index > 3)
                index = 0;
            SelectAnswer(index);
        }
    }

    void SelectAnswer(int index) {
        // selectedAnswerIndex_ is not changed here, so two presses made before the event arrives
        // are both computed from the same old index.
        ManagerTemplate<AnswerQuestionService>.Instance.SendSelectAnswer(player_.ObjId, index);
    }

    void OnSelectAnswer(long playerId, int index) {
        // Every item gets every player's selection; only the one whose player ObjId matches moves.
        if (playerId == player_.ObjId) {
            selectedAnswerIndex_ = index;
            // index must be a valid position in answerTrans_, and each slot needs a "headNode"
            // child.
            transform.SetParent(answerTrans_[index].Find("headNode"));
        }
    }

    /// <summary>
    /// 停止回复
    /// </summary>
    public void StopAnswer() {
        isStopAnswer_ = true;
    }
}
