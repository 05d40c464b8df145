/*
 * Result screen that adds one row per player score from a template. Each row shows the role icon,
 * a grade sprite that shrinks in from double size, and a bar and number for the score. Clear hides
 * the rows so a later Init can fill the list again.
 */
using Comand;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleResultItem : MonoBehaviour
{
    public Image IconImg;
    public Image LevelImg;
    public Image ScoreImg;
    public Text ScoreTxt;

    public void Init(PlayerScore playerScore)
    {
        Tools.SetIconSprite(IconImg, playerScore.roleId);
        LevelImg.sprite = Tools.GetScoreLevelSprite(playerScore.score);
        LevelImg.SetNativeSize();
        LevelImg.transform.localScale = Vector3.one * 2;
        LevelImg.transform.DOScale(1, 0.5f).SetEase(Ease.InCubic);
        // The score is read as a percentage, so a score of 75 fills three quarters of the bar.
        ScoreImg.fillAmount = playerScore.score/ 100f;
        ScoreTxt.text = playerScore.score.ToString();
    }
}

public class BattleResultUI : BaseUI
{
    public GameObject itemObj;
    public Transform itemParent;

    public void Init(List<PlayerScore> playerScores)
    {
        NativeClass.ShowVideo();
        for(int i = 0; i < playerScores.Count; i++)
        {
            Tools.CreateChildObj(itemObj, itemParent).GetComponent<BattleResultItem>().Init(playerScores[i]);
        }
        
    }
    
    public void OnClickBtnReturn()
    {
        EventManager.Send("OnReturnBtnClick");
    }

    public override void Clear()
    {
        Tools.HideChildren(itemParent);
        base.Clear();
    }
}
