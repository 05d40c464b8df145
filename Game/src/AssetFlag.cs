/*
 * Tags a GameObject with the name of the pool it belongs to, editable in the Inspector.
 */
using UnityEngine;

public class AssetFlag : MonoBehaviour
{
    [SerializeField]
    private string poolName;

    public string PoolName
    {
        get
        {
            return poolName;
        }

        set
        {
            poolName = value;
        }
    }
}
