/*
 * Trigger that lets a character board a mount. The trigger and each colliding collider sit two
 * levels below the root object that carries the BaseObject. When the other root is a mount, the
 * owner is falling from a jump, and their vertical positions differ by at most
 * Common.ride_mount_limitY, the owner rides it. The owner is treated as a Charater, so it must be
 * one.
 */
using UnityEngine;
/// <summary>
/// 骑乘坐骑的触发器
/// </summary>
public class RideMountTrigger : MonoBehaviour
{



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
        // Both objects are found on the grandparent of their collider, which is why each level is
        // null-checked above.
        var other = collision.transform.parent.parent.GetComponent<BaseObject>();
        var owner = transform.parent.parent.GetComponent<BaseObject>();
        if (owner == null)
        {
            return;
        }
        if (other == null)
        {
            return;
        }

        //坐骑碰到了玩家
        if (other.ObjType == ObjectType.mount)
        {
            if ((owner as Charater).IsJumpDown)
            {
                // Example: mount at y = 100 with the owner at y = 115 gives a gap of 15 ≤ 20, so
                // the owner rides; at y = 125 the gap is 25, so nothing happens.
                if (Mathf.Abs(other.transform.localPosition.y - owner.transform.localPosition.y) <= Common.ride_mount_limitY)
                {
                    (owner as Charater).RideMount(other as Mount);
                }
            }



        }
    }

}
