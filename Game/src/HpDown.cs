/*
 * Floating number for a health change. Init places it 150 units above the given point and uses one
 * font for zero or positive values and another for negative ones. It pops to 3.5 times its size
 * and back, then rises 50 units while fading, and returns itself to the object pool when the rise
 * ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 血量减少，伤害
/// </summary>
public class HpDown : MonoBehaviour
{
    public Text hpText;

    public void Init(int hp, Vector3 pos)
    {
        this.transform.position = new Vector3(pos.x, pos.y + 150, 0);
        // Zeroes the local depth after the world placement so the number sits on its parent's
        // plane.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        if(hp >= 0)
        {
            hpText.font = Resources.Load<Font>("Art/Font/AddHP/AddHPFont");
        }
        else
        {
            hpText.font = Resources.Load<Font>("Art/Font/Attack2/Attack2Font");
        }

        hpText.text = hp.ToString();
        transform.DOScale(3.5f, 0.15f).OnComplete(() =>
        {
            transform.DOScale(1f, 0.15f).OnComplete(() =>
            {
                transform.DOLocalMoveY(transform.localPosition.y + 50, 0.5f).SetEase(Ease.InSine).OnComplete(Recycle);
                hpText.DOFade(0, 0.5f).SetEase(Ease.InQuart).OnComplete(() =>
                {
                    // Resetting to opaque white lets a pooled instance be seen again on its next
                    // use.
                    hpText.color = Color.white;
                });
            });
        });

    }

    void Update()
    {

    }

    void Recycle()
    {
        Singleton<ObjSingleton>.Instance.RecycleObject(gameObject);
    }
}
