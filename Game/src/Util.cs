using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;
using System.Text.RegularExpressions;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System.IO;
using System;
public class Util : UtilCommon
{
    public static void SetUIColor(GameObject go, float r, float g, float b, float a)
    {
		if (go == null) {
			return;
		}
		Graphic graphic = go.GetComponent<Graphic>();
		if (graphic == null) {
			return;
		}
		graphic.color  = new Color(r, g, b, a);
    }
    public static void SetUICGAlpha(GameObject go, float alpha)
    {
        if (go == null)
        {
            return;
        }
        CanvasGroup cg = go.GetComponent<CanvasGroup>();

        if (cg == null)
        {
            cg = go.AddComponent<CanvasGroup>();
        } 

		cg.alpha = alpha;
        
    }

    public static void SetUIAlpha(GameObject go, float alpha)
    {
        if (go == null)
        {
            return;
        }
        Graphic graphic = go.GetComponent<Graphic>();

        if (graphic == null)
        {
            graphic = go.AddComponent<Image>();
        } 

		graphic.color = new Color(graphic.color.r, graphic.color.g,graphic.color.b,alpha);
        
    }

    /// <summary>
    /// 遍历子节点树查找transfrom
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Transform FindTransformByName(Transform transform, string name)
    {
        //如果自己就是要找的，直接返回
        if (transform.name == name)
        {
            return transform;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform res = FindTransformByName(transform.GetChild(i), name);
            //找到了，返回吧
            if (res != null)
            {
                return res;
            }
        }

        //什么也没找到，返回null
        return null;
    }

    #region UI相关工具
    public static Vector2 ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam)
    {
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint);
        return localPoint;
    }
    #endregion
    #region 路径相关

    /// <summary>
    /// 获取StreamingAssets路径，若relaPath为空，则返回StreamingAssets路径
    /// </summary>
    public static string StreamingAssetsPath(string relaPath = "")
    {
        return UtilCommon.CombinePath(Application.streamingAssetsPath, relaPath);
    }
    public static string PersistentDataPath(string relaPath = "")
    {
        return UtilCommon.CombinePath(Application.persistentDataPath, relaPath);
    }

    public static bool IsFileInStreamingAssetsPath(string filePath)
    {
        string streamingAssetsPath = StreamingAssetsPath("");
        return filePath.StartsWith(streamingAssetsPath);
    }
    public static bool IsFileInPersistentDataPath(string filePath)
    {
        string persistentDataPath = Util.PersistentDataPath("");
        return filePath.StartsWith(persistentDataPath);
    }

    /// <summary>
    /// 获取不同平台下，使用WWW读取本地文件协议前缀
    /// </summary>
    public static string WWWPrefix(string path = "")
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return path;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.LinuxPlayer:
                return "file://" + path;
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                return "file:///" + path;
            default:
                Debug.LogError("[WWWPrefix] 不支持的平台:" + Application.platform);
                return "";
        }
    }
    public static string ReadAllTextFromStreamingAssets(string path)
    {
        path = StreamingAssetsPath(path);
        return ReadAllTextFromWWW(WWWPrefix(path));
    }

    public static AnimationCurve JsonToCurve(string context)
    {
        return LitJson.JsonMapper.ToObject<AnimationCurve>(context);
    }
    #endregion
    #region 对话系统工具
    private static readonly Regex inputTagSpriteRegex = new Regex("<#(.+?),(.+?),(.+?)>", RegexOptions.Singleline);
    private static readonly Regex inputTagHrefRegex = new Regex("{(.+?),(.+?)}", RegexOptions.Singleline);

    /// <summary>
    /// 解析输入对话，切割
    /// </summary>
    public static string CutChatData(string text)
    {
        //去掉换行符
        text = text.Trim();

        string fonttext = "";

        int length = 60;

        int position = 0;
        MatchCollection matches = new Regex("<#(.+?)>", RegexOptions.Singleline).Matches(text);

        foreach (Match m in matches)
        {
            if (m.Index - position >= length)
            {
                fonttext += CutHref(text.Substring(position, m.Index - position), length);
                return fonttext;
            }
            fonttext += text.Substring(position, m.Index - position);
            length = length - (m.Index - position);
            if (length < 2)
            {
                return fonttext;
            }
            else
            {
                //表情符号  代替一格
                fonttext += string.Format("<#{0},40,1>", m.Groups[1].Value);
                length -= 2;
                position = m.Index + m.Length;
            }
        }
        //未创建完
        text = text.Substring(position, text.Length - position);

        fonttext += CutHref(text, length);

        return fonttext;
    }
    /// <summary>
    /// 切割连接
    /// </summary>
    public static string CutHref(string text, int lenth)
    {
        string fonttext = "";
        int position = 0;
        MatchCollection matches = inputTagHrefRegex.Matches(text);
        foreach (Match m in matches)
        {
            if (m.Index - position >= lenth)
            {
                fonttext += text.Substring(position, lenth);
                return fonttext;
            }
            else
            {
                fonttext += text.Substring(position, m.Index - position);
                lenth = lenth - (m.Index - position);
                if (lenth < m.Length)
                {
                    return fonttext;
                }
                else
                {
                    fonttext += text.Substring(m.Index, m.Length);
                    lenth = lenth - m.Length;
                    position = m.Index + m.Length;

                }

            }
        }
        int value = Mathf.Min(lenth, text.Length - position);
        fonttext += text.Substring(position, value);

        return fonttext;

    }




    #endregion

    //设置ui元素尺寸
    public static void SetUISize(int axis, RectTransform trans, float value)
    {
        if (axis == 0)
        {
            trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, value);
        }
        else
        {
            trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, value);

        }
    }

    public static void AddButtonClickEventListener(Button button, VoidDelegate Callback)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            Callback(button.gameObject, null);
        });
    }
    public static void AddInputEventListener(InputField input, VoidDelegate Callback)
    {
        input.onValueChanged.RemoveAllListeners();
        input.onValueChanged.AddListener((string str) =>
        {
            Callback(input.gameObject, null);
        });
    }
    public static void AddSliderEventListener(Slider slider, VoidDelegate Callback)
    {
        slider.onValueChanged.RemoveAllListeners();
        slider.onValueChanged.AddListener((float t) =>
        {
            Callback(slider.gameObject, null);
        });
    }







    public static Sprite CaptureScreen(Camera cam)
    {
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        cam.targetTexture = rt;
        cam.Render();

        Rect rect = new Rect(0, 0, rt.width, rt.height);
        Texture2D temp = new Texture2D(rt.width, rt.height);
        RenderTexture.active = rt;
        temp.ReadPixels(rect, 0, 0);
        temp.Apply();

        RenderTexture.active = null;
        cam.targetTexture = null;
        UnityEngine.Object.Destroy(rt);
        return Sprite.Create(temp, rect, new Vector2(0, 0));
    }


    public static void AdjustMaskHeight(Transform maskRoot)
    {
        bool allRight = false;

        //先全部置顶
        for (int m = 0; m < maskRoot.childCount; m++)
        {
            Transform curtrans = maskRoot.GetChild(m);
            Vector3 curpos = curtrans.position;
            curtrans.position = new Vector3(curpos.x, 20, curpos.z);
        }


        float maxheigt = 20;
        while (!allRight)
        {
            allRight = true;
            for (int m = 0; m < maskRoot.childCount; m++)
            {
                Transform curtrans = maskRoot.GetChild(m);
                var boxcol = curtrans.GetComponent<BoxCollider>();
                float curleft = curtrans.position.x - (boxcol.size.x * curtrans.localScale.x + 1.4f) / 2;
                float curright = curtrans.position.x + (boxcol.size.x * curtrans.localScale.x + 1.4f) / 2;
                float curdown = curtrans.position.z - (boxcol.size.y * curtrans.localScale.y + 0.6f) / 2;
                float curup = curtrans.position.z + (boxcol.size.y * curtrans.localScale.y + 0.6f) / 2;
                for (int i = 0; i < maskRoot.childCount; i++)
                {
                    if (i != m)
                    {
                        Transform nexttrans = maskRoot.GetChild(i);
                        var boxcolnext = nexttrans.GetComponent<BoxCollider>();
                        float nextleft = nexttrans.position.x - (boxcolnext.size.x * nexttrans.localScale.x + 1.4f) / 2;
                        float nextright = nexttrans.position.x + (boxcolnext.size.x * nexttrans.localScale.x + 1.4f) / 2;
                        float nextdown = nexttrans.position.z - (boxcolnext.size.y * nexttrans.localScale.y + 0.6f) / 2;
                        float nextup = nexttrans.position.z + (boxcolnext.size.y * nexttrans.localScale.y + 0.6f) / 2;
                        bool left_left = (curleft > nextleft && curleft < nextright) && (curdown > nextdown && curdown < nextup);
                        bool left_right = (curleft > nextleft && curleft < nextright) && (curup > nextdown && curup < nextup);
                        bool right_right = (curright > nextleft && curright < nextright) && (curup > nextdown && curup < nextup);
                        bool right_left = (curright > nextleft && curright < nextright) && (curdown > nextdown && curdown < nextup);
                        bool up_left = (nextleft > curleft && nextleft < curright) && (nextdown > curdown && nextdown < curup);
                        bool up_right = (nextleft > curleft && nextleft < curright) && (nextup > curdown && nextup < curup);
                        bool down_right = (nextright > curleft && nextright < curright) && (nextup > curdown && nextup < curup);
                        bool down_left = (nextright > curleft && nextright < curright) && (nextdown > curdown && nextdown < curup);
                        bool isintersection = left_left || left_right || right_right || right_left || up_left || up_right || down_right || down_left;
                        if (isintersection)
                        {
                            float curval = curtrans.GetChild(0).position.z + curtrans.GetChild(1).position.z;
                            float nextval = nexttrans.GetChild(0).position.z + nexttrans.GetChild(1).position.z;
                            if (curval < nextval)
                            {
                                if (Mathf.Approximately(curtrans.position.y, nexttrans.position.y) || curtrans.position.y < nexttrans.position.y)
                                {
                                    float height = nexttrans.position.y + 20;
                                    curtrans.position = new Vector3(curtrans.position.x, height, curtrans.position.z);
                                    allRight = false;
                                    if (height > maxheigt)
                                    {
                                        maxheigt = height;
                                    }
                                }
                            }
                            else if (curval > nextval)
                            {
                                if (Mathf.Approximately(curtrans.position.y, nexttrans.position.y) || nexttrans.position.y < curtrans.position.y)
                                {
                                    float height = curtrans.position.y + 20;
                                    nexttrans.position = new Vector3(nexttrans.position.x, height, nexttrans.position.z);
                                    allRight = false;
                                    if (height > maxheigt)
                                    {
                                        maxheigt = height;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        if (maxheigt > Camera.main.farClipPlane)
        {
            Debug.LogError("警告" + "，最大高度已超过相机最远视距，请手动调整遮罩高度");
        }
    }



}
