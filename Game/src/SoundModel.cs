/*
 * Model for a sound: name, volume, and the Charater that plays it.
 */
using UnityEngine;

public class SoundModel : BaseObjModel
{
    public string name;
    public float volume;

    public Charater master;//音效执行体 
}
