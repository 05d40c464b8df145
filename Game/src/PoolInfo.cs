/*
 * Serializable settings for one object pool: its name, prefab, size and a fixed-size flag.
 */
using UnityEngine;
using System;

[Serializable]
public class PoolInfo
{
    public string poolName;
    public GameObject prefab = null;
    public int poolSize = 0;
    public bool fixedSize = false;
}
