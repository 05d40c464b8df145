/*
 * Shakes the camera by stepping it left and right around its starting position. Shake stores that
 * position and arms the timers; Update switches the offset every 1 / fps seconds until the shake
 * time runs out. ResetData then puts the camera back, lowers the remaining count and, while the
 * count stays above zero, waits timeSpan before the next shake. The callback runs when the count
 * reaches zero.
 */
using System;
using UnityEngine;

public class ScreenShake : MonoBehaviour
{
    private int shakeCount = 1;
    private float shakeTimeSpan;
    private float shakeTimeSpanTimer;
    private float shakeTime;
    private float shakeTimer;
    private float fps = 20;
    private float frameTime;
    private float shakeDelta = 0.005f;
    private int shakeDerect;
    private Vector3 shakePoint;
    public Camera cam;
    public bool isshakeCamera;
    private System.Action callBack_;
    /// <summary>
    /// Finds the object named "MainCamera" on every read, without caching.
    /// </summary>
    public static ScreenShake Instance
    {
        get
        {
            return GameObject.Find("MainCamera").GetComponent<ScreenShake>();
        }
    }
    void Awake()
    {
        // Keeps the shake component and its camera alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Start calls ResetData, which brings the initial count from 1 to 0, so nothing shakes
        // until Shake is called.
        ResetData();
    }

    void Update()
    {
        if (isshakeCamera)
        {
            if (shakeTimer > 0)
            {
                shakeTimer -= Time.deltaTime;
                if (shakeTimer <= 0)
                {
                    ResetData();
                    cam.transform.localPosition = shakePoint;
                    return;
                }
                frameTime += Time.deltaTime;
                if (frameTime > 1.0 / fps)
                {
                    frameTime = 0;
                    shakeDerect = shakeDerect == 1 ? 0 : 1;
                    // shakeDerect 1 places the camera at +shakeDelta and 0 at −shakeDelta. At fps
                    // 20 the side changes every 0.05 s.
                    cam.transform.localPosition = new Vector3(shakePoint.x + shakeDelta * (-1 + 2 * shakeDerect), shakePoint.y, shakePoint.z);
                }
            }
        }
        else
        {
            if (shakeCount > 0)
            {
                // Between repeats, this waits timeSpan seconds, then sets the shake flag again
                // with shakeTimer already restored by ResetData.
                shakeTimeSpanTimer += Time.deltaTime;
                if (shakeTimeSpanTimer >= shakeTimeSpan)
                {
                    isshakeCamera = true;
                }
            }
        }
    }

    //time震动持续时间;count震动次数;timeSpan震动间隔时间
    public void Shake(float time = 1.0f, int count = 1, float timeSpan = 0.0f, Action callBack = null)
    {
        // The camera's position at the call is stored and restored when the shake ends; a call
        // during a shake keeps the point the first one stored.
        if (!isshakeCamera)
        {
            shakePoint = new Vector3(cam.transform.localPosition.x, cam.transform.localPosition.y, cam.transform.localPosition.z);
        }
        isshakeCamera = true;
        shakeTime = time;
        shakeTimer = shakeTime;
        shakeCount = count;
        shakeTimeSpan = timeSpan;
        callBack_ = callBack;
    }

    private void ResetData()
    {
        shakeCount--;//这样有可能为负数噢
        if (shakeCount <= 0)
        {
            if(callBack_!=null)
            {
                callBack_();
            }
        }
        cam.rect = new Rect(0, 0, 1, 1);
        isshakeCamera = false;
        shakeTimeSpanTimer = 0;
        // Restoring the timer makes every repeat last the full time given to Shake.
        shakeTimer = shakeTime;
        fps = 20;
        frameTime = 0;
        shakeDelta = 15f;
        shakeDerect = 0;
    }
}
