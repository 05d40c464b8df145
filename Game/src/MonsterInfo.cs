/*
 * MonoBehaviour holding monster setup values: id, direction, appearance type, ride flag.
 */
using UnityEngine;

public class MonsterInfo : MonoBehaviour
{
    public MonsterId id;
    public Derection derect;
    public MonsterApearType apearType;
    public int isRide;

}
