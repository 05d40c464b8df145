/*
 * MonoBehaviour that carries a row id for a scene item.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour
{
    public long Id;//对应地图编辑器excel的id
}
