/*
 * Plain container for bullet ids, spawn position, owner and a creation flag.
 */
using UnityEngine;

public class BulletData
{
    public long bulletId;
    public long questionId;
    public long answerId;
    public Vector3 pos;
    public Charater master;
    public bool canCreate = true;
}
