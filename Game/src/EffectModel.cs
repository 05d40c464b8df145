/*
 * Model for an effect, tied to the Charater that performs it.
 */
using UnityEngine;

public class EffectModel : BaseObjModel
{

    public Charater master;//效果执行体  
}
