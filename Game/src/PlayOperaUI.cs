/*
 * Letterbox transition. Init records the resting heights of the top and bottom bars, slides each
 * 160 units inward over one second, and runs the start callback when the bottom bar arrives.
 * CloseWithAction slides them back, then runs its callback and closes the screen. Every tween is
 * kept so that Clear can stop them and snap the bars home.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class PlayOperaUI : BaseUI
{
    List<Tweener> tweens_ = new List<Tweener>();

    public Transform topBg;
    public Transform downBg;
    float topBgPosY_;
    float downBgPosY_;

    public void Init(System.Action startCallBack)
    {
        topBgPosY_ = topBg.localPosition.y;
        downBgPosY_ = downBg.localPosition.y;
        // The top bar moves down and the bottom bar moves up, so a top bar resting at 400 ends at
        // 240.
        Tweener t1 = topBg.DOLocalMoveY(topBgPosY_ - 160, 1).SetEase(Ease.OutCubic);
        Tweener t2 = downBg.DOLocalMoveY(downBgPosY_ + 160, 1).SetEase(Ease.OutCubic).OnComplete(() => {
            startCallBack?.Invoke();
        });
        tweens_.Add(t1);
        tweens_.Add(t2);
    }

    public void CloseWithAction(System.Action fishiCallback)
    {
        Tweener t1 = topBg.DOLocalMoveY(topBgPosY_, 1).SetEase(Ease.OutCubic);
        Tweener t2 = downBg.DOLocalMoveY(downBgPosY_, 1).SetEase(Ease.OutCubic).OnComplete(() => {
            fishiCallback?.Invoke();
            Close();
        });
        tweens_.Add(t1);
        tweens_.Add(t2);
    }

    public override void Clear()
    {
        topBg.transform.localPosition = new Vector3(0, topBgPosY_, 0);
        downBg.transform.localPosition = new Vector3(0, downBgPosY_, 0);
        for (int i = 0; i < tweens_.Count;i++)
        {
            // Killing the tweens also drops their pending completion callbacks, so a Clear during
            // a slide keeps those callbacks from running later.
            tweens_[i].Kill();
        }
        tweens_.Clear();
        base.Clear();
    }
}
