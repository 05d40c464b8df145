/*
 * Inspector data for a DOTween path: duration, easing, waypoints and a look-at-target flag; no
 * behaviour of its own.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;



public class TweenPath : MonoBehaviour
{
    public float duration;

    public Ease ease;

    public List<Vector3> wps = new List<Vector3>();

    public bool isLookAtTarget = true;
}
