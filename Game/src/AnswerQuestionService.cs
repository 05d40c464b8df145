/*
 * Routes quiz requests. In offline mode each Send method calls its matching On handler directly.
 * OnShowAnswerQuestionUI stops game time and opens QuestionUI, and OnSelectAnswer broadcasts the
 * chosen answer as an event.
 */
using UnityEngine;

public class AnswerQuestionService : ManagerTemplate<AnswerQuestionService>
{
    public override void Dispose()
    {
    }

    public override void Init()
    {
    }

    /// <summary>
    /// 发送：显示选择答题界面
    /// </summary>
    /// <param name="bossId"></param>
    /// <param name="questionIndex"></param>
    public void SendShowAnswerQuestionUI(long bossId,int questionIndex)
    {
        // Only the offline game type is handled here; for any other type the call does nothing in
        // this class.
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnShowAnswerQuestionUI(bossId, questionIndex);
        }
    }
    /// <summary>
    /// 发送：选择当前玩家答题选项
    /// </summary>
    /// <param name="answerIndex"></param>
    public void SendSelectAnswer(long playerId,int answerIndex)
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnSelectAnswer(playerId,answerIndex);
        }
    }

    /// <summary>
    /// 处理：显示选择答题界面
    /// </summary>
    /// <param name="bossId"></param>
    /// <param name="questionIndex"></param>
    public void OnShowAnswerQuestionUI(long bossId,int questionIndex)
    {
        // A time scale of 0 freezes scaled time while the question is shown; this class never sets
        // it back.
        Time.timeScale = 0f;
        Singleton<UIManager>.Instance.ShowUI<QuestionUI>().Init(bossId,questionIndex);

    }
    /// <summary>
    /// 处理：当前玩家选择了答案
    /// </summary>
    /// <param name="selectAnswerIndex"></param>
    public void OnSelectAnswer(long playerId,int selectAnswerIndex)
    {
        // Listeners registered under the "OnSelectAnswer" key receive the player id and the answer
        // index, in that order.
        EventManager.Send<long,int>("OnSelectAnswer",playerId, selectAnswerIndex);
    }
}
