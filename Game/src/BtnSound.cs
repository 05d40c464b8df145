/*
 * Plays the named sound through the SoundManager, at this object's position and the set volume,
 * each time the object is clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BtnSound : MonoBehaviour, IPointerClickHandler
{
    public string soundName;
    public float volume = 1;

    public void OnPointerClick(PointerEventData eventData)
    {
        Singleton<SoundManager>.Instance.Play2DSound(soundName, volume, this.transform.position, false);
    }
}
