/*
 * Runs a timed boss quiz. Init looks the question up by boss and question index, writes the answer
 * texts into the slots, gives each battle player an icon item and sets the boss icon. Update
 * counts 15 seconds down on unscaled time; at zero ShowResult freezes all icons and marks each
 * slot correct or wrong. CheckShowAnswer then waits 3 more seconds and either clears and requests
 * question 2 or closes the UI. Clear puts the screen back in its starting state so the same
 * instance can show the next question.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WJExcelDataClass;

public class QuestionUI : BaseUI {
    /// <summary>
    /// Answer slots in display order; each needs a Text plus "wrong", "correct" and "headNode"
    /// children.
    /// </summary>
    public List<Transform> answerTrans = new List<Transform>();
    public Text title;
    public Image bossIcon;
    public Text countDownTxt;
    /// <summary>
    /// 玩家父对象
    /// </summary>
    public Transform PlayerItemParent;
    /// <summary>
    /// 倒计时
    /// </summary>
    private int countDownTime_ = 15;

    private float timer_;

    /// <summary>
    /// True from ShowResult until Clear; it stops the countdown and keeps ShowResult from running
    /// again.
    /// </summary>
    private bool isStopAnswer_;

    /// <summary>
    /// Answer ids in the same order as answerTrans, so entry i is compared for slot i in
    /// ShowResult.
    /// </summary>
    private List<long> anwerIds_ = new List<long>();

    private questionsItem questionsItem_;

    /// <summary>
    /// Starts the 3-second result phase checked in CheckShowAnswer.
    /// </summary>
    private bool isShowAnswer_;

    private float showAnswerTimer_;

    private long bossId_;

    /// <summary>
    /// CheckShowAnswer treats 1 as the first of two questions; Clear restores Time.timeScale only
    /// when this is 2.
    /// </summary>
    private int questionIndex_;

    private List<AnswerQuetionPlayerItem> playerItemList_ = new List<AnswerQuetionPlayerItem>();

    protected override EUIHierarchy Hierarchy => EUIHierarchy.SECONDARY;

    public void Init(long bossId, int questionIndex) {
        questionIndex_ = questionIndex;
        bossId_ = bossId;
        var questionId = Tools.GetQuestionIdByBoss(bossId, questionIndex);
        questionsItem_ = Singleton<DataManager>.Instance.GetQuestionsItemByID(questionId);
        title.text = questionsItem_.desc;
        InitPlayerItem();
        SetAnswerList();
        SetBossIcon(bossId);
        RefreshCountDownTimeLabel();
    }

    private void Update() {
        // Runs before the stop check so the result-phase timer keeps going after the countdown has
        // stopped.
        CheckShowAnswer();
        if (isStopAnswer_)
            return;
        // Unscaled time keeps the countdown running whatever Time.timeScale is set to.
        timer_ += Time.unscaledDeltaTime;
        if (timer_ >= 1.0f) {
            // Subtracting instead of zeroing keeps the leftover fraction, e.g. 1.02 becomes 0.02
            // and is not lost.
            timer_ = timer_ - 1.0f;
            countDownTime_--;
            RefreshCountDownTimeLabel();
        }
        if (countDownTime_ <= 0) {
            // Reached only once, because ShowResult sets isStopAnswer_ and later frames return
            // early above.
            ShowResult();
        }
    }

    void CheckShowAnswer() {
        if (isShowAnswer_) {
            showAnswerTimer_ += Time.unscaledDeltaTime;
            if (showAnswerTimer_ >= 3.0f) {
                // After question 1 the screen is reset in place and question 2 is requested for
                // the same boss; after any other index it closes.
                if (questionIndex_ == 1) {
                    Clear();
                    ManagerTemplate<AnswerQuestionService>.Instance.SendShowAnswerQuestionUI(bossId_, 2);
                }
                else {
                    Close();
                }
            }
        }
    }

    void InitPlayerItem() {
        var players = Battle.instance.Players;
        // PlayerItemParent needs at least as many children as there are players; child i is bound
        // to player i.
        for (int i = 0; i < players.Count; i++) {
            var trans = PlayerItemParent.GetChild(i);
            trans.gameObject.SetActive(true);
            var playerItem = trans.GetComponent<AnswerQuetionPlayerItem>();
            playerItem.Init(players[i],answerTrans);
            playerItemList_.Add(playerItem);
        }
    }

    void SetAnswerList() {
        // answer_list holds answer ids separated by '|'; long.Parse throws on any part that isn't
        // a number.
        var answerList = questionsItem_.answer_list.Split('|');
        for (int i = 0; i < answerList.Length; i++) {
            // Assumes no more ids than there are answer slots.
            answerTrans[i].GetComponent<Text>().text = Singleton<DataManager>.Instance.GetAnswersItemByID(long.Parse(answerList[i])).answer;
            anwerIds_.Add(long.Parse(answerList[i]));
        }
    }

    void SetBossIcon(long bossId) {
        var monster = Singleton<DataManager>.Instance.GetMonsterItemByID(bossId);
        bossIcon.sprite = Resources.Load<Sprite>($"Art/Icon/{monster.icon}");
        bossIcon.SetNativeSize();
    }

    void RefreshCountDownTimeLabel() {
        countDownTxt.text = countDownTime_.ToString();
    }

    /// <summary>
    /// 显示答案
    /// </summary>
    void ShowResult() {
        //停止倒计时
        isStopAnswer_ = true;
        isShowAnswer_ = true;

        //停止各个玩家回答
        for (int i = 0; i < playerItemList_.Count; i++) {
            playerItemList_[i].StopAnswer();
        }

        for (int i = 0; i < anwerIds_.Count; i++) {
            // corect_answer is parsed as an id, so exactly the matching slot shows "correct" and
            // every other slot shows "wrong".
            answerTrans[i].Find("wrong").gameObject.SetActive(anwerIds_[i] != long.Parse(questionsItem_.corect_answer));
            answerTrans[i].Find("correct").gameObject.SetActive(anwerIds_[i] == long.Parse(questionsItem_.corect_answer));
        }
    }

    IEnumerator ShowCorrectAnswer() {
        yield return new WaitForSeconds(0.3f);
        answerTrans[0].Find("wrong").gameObject.SetActive(anwerIds_[0] != long.Parse(questionsItem_.corect_answer));
        answerTrans[0].Find("correct").gameObject.SetActive(anwerIds_[0] == long.Parse(questionsItem_.corect_answer));
        yield return new WaitForSeconds(0.3f);
        answerTrans[1].Find("wrong").gameObject.SetActive(anwerIds_[1] != long.Parse(questionsItem_.corect_answer));
        answerTrans[1].Find("correct").gameObject.SetActive(anwerIds_[1] == long.Parse(questionsItem_.corect_answer));
        yield return new WaitForSeconds(0.3f);
        answerTrans[2].Find("wrong").gameObject.SetActive(anwerIds_[2] != long.Parse(questionsItem_.corect_answer));
        answerTrans[2].Find("correct").gameObject.SetActive(anwerIds_[2] == long.Parse(questionsItem_.corect_answer));
        yield return new WaitForSeconds(0.3f);
        answerTrans[3].Find("wrong").gameObject.SetActive(anwerIds_[3] != long.Parse(questionsItem_.corect_answer));
        answerTrans[3].Find("correct").gameObject.SetActive(anwerIds_[3] == long.Parse(questionsItem_.corect_answer));
    }

    public override void Clear() {
        timer_ = 0;
        countDownTime_ = 15;
        questionsItem_ = null;
        anwerIds_.Clear();
        for (int i = 0; i < answerTrans.Count; i++) {
            answerTrans[i].Find("wrong").gameObject.SetActive(false);
            answerTrans[i].Find("correct").gameObject.SetActive(false);
        }
        for (int i = 0; i < playerItemList_.Count; i++) {
            // Icons were reparented under answer slots, so they are moved back under
            // PlayerItemParent, where InitPlayerItem finds them again by child index.
            playerItemList_[i].transform.SetParent(PlayerItemParent);
            playerItemList_[i].gameObject.SetActive(false);
        }
        playerItemList_.Clear();
        isStopAnswer_ = false;
        isShowAnswer_ = false;
        showAnswerTimer_ = 0.0f;
        // Clearing between question 1 and question 2 leaves Time.timeScale as it is.
        if(questionIndex_ == 2) {
            Time.timeScale = 1;
        }
        base.Clear();
    }
}
