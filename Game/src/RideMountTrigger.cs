using UnityEngine;
/// <summary>
/// 骑乘坐骑的触发器
/// </summary>
public class RideMountTrigger : MonoBehaviour
{



    /// <summary>
    /// Both this trigger and the collider are expected two levels below their BaseObject; any other
    /// layout is ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (transform.parent == null)
        {
            return;
        }
        if (transform.parent.parent == null)
        {
            return;
        }
        if (collision.transform.parent == null)
        {
            return;

        }
        if (collision.transform.parent.parent == null)
        {
            return;
        }
        var t1 = collision.transform.parent.parent.GetComponent<BaseObject>();
        var t2 = transform.parent.parent.GetComponent<BaseObject>();
        if (t2 == null)
        {
            return;
        }
        if (t1 == null)
        {
            return;
        }

        //坐骑碰到了玩家
        if (t1.ObjType == ObjectType.mount)
        {
            // A ride needs a character falling from a jump, within ride_mount_limitY (20) units of
            // the mount in y.
            if ((t2 as Charater).IsJumpDown)
            {
                if (Mathf.Abs(t1.transform.localPosition.y - t2.transform.localPosition.y) <= Common.ride_mount_limitY)
                {
                    (t2 as Charater).RideMount(t1 as Mount);
                }
            }



        }
    }

}
