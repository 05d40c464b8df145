/*
 * Backs the panel for building and testing OperaPlayer scripts. Save collects ParseData from each
 * node row into a JSON array and writes it under StreamingAssets. Play loads the selected script,
 * hides the editing views, and restores them in the callback it passes to OperaPlayer. Reload
 * reads the dropdown selection. Close clears the player, and Skip ends playback.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.IO;

public class OperaUI : BaseUI {

    public GameObject MenuObj;
    public Button btnClose;
    public Button btnReload;
    public Button btnSave;
    public Button btnSkip;
    public Button btnPlay;
	public void Init() {
		transform.Find ("ScrollView/Viewport/Content").gameObject.SetActive(true);
		transform.Find ("ScrollView/Scrollbar Vertical").gameObject.SetActive(true);
	}
	/// <summary>
	/// Only HandleBtnReload sets this, from the dropdown label, so Play needs a Reload first. Until
	/// then it is null, and InitOpera loads nothing.
	/// </summary>
	private string active_opera_filename;
    public void HandleBtnClose() {
		Singleton<OperaPlayer>.Instance.ClearAll ();
		Close ();
    }

    public void HandleBtnReload() {
		active_opera_filename = transform.Find ("menu/Dropdown/Label").GetComponent<Text> ().text;
		transform.Find("ScrollView/Viewport/Content").gameObject.SetActive(true);
		if (Singleton<OperaPlayer>.Instance.IsPlaying == true) {
			Singleton<OperaPlayer>.Instance.EndPlay ();
		}
    }
	public void HandleBtnPlay(){
		if (transform.Find ("Panel/ScrollView/Viewport/Content").childCount==0) {
			return;
		}
		if (Singleton<OperaPlayer>.Instance.IsPlaying == true) {
			return;
		}
		// A refused script (no file) leaves the node lists shown.
		Singleton<OperaPlayer>.Instance.InitOpera (active_opera_filename);
		if (Singleton<OperaPlayer>.Instance.readData == null) {
			return;
		}
		transform.Find("ScrollView/Viewport/Content").gameObject.SetActive(false);
		transform.Find("ScrollView/Scrollbar Vertical").gameObject.SetActive(false);
		transform.Find("Panel").gameObject.SetActive(false);
		// The skip control's visibility comes from the first node's canSkip. Save writes the same
		// value on every node.
		transform.Find ("SkipObj").gameObject.SetActive(bool.Parse(Singleton<OperaPlayer>.Instance.readData [0] ["canSkip"].ToString()));
		Singleton<OperaPlayer>.Instance.Play (()=>{
			//还原默认设置
			transform.Find("ScrollView/Viewport/Content").gameObject.SetActive(true);
			transform.Find("Panel").gameObject.SetActive(true);
			transform.Find ("SkipObj").gameObject.SetActive(false);
		});
	}

    public void HandleBtnSave() {
		Transform parent = transform.Find ("Panel/ScrollView/Viewport/Content");
		if (parent.childCount == 0) {
			return;
		}
		string filename = transform.Find ("menu/filename/Text").GetComponent<Text> ().text;
        if (filename == "") {
			Debug.LogError ("剧情保存失败,请输入剧情名称");
			return;
        }
		JsonData data = new JsonData ();
		for (int i = 0; i < parent.childCount; i++) {
			JsonData nodeData = parent.GetChild (i).GetComponent<ui_BaseNode> ().ParseData ();
			// canSkip and isHidePlayer are panel-wide toggles copied into every node, so any node
			// can be read for them.
			nodeData ["canSkip"] = 	transform.Find ("menu/canSkip").GetComponent<Toggle>().isOn;
			nodeData ["isHidePlayer"] = 	transform.Find ("menu/isHidePlayer").GetComponent<Toggle>().isOn;
			data.Add (nodeData);
		}
		string filepath = Application.dataPath + "/StreamingAssets/zEditorOnly/opera/script/" + filename + ".json";
		if (File.Exists (filepath) == false) {
			// The handle from File.Create is disposed at once, and WriteAllText then replaces any
			// earlier content.
			File.Create (filepath).Dispose ();
		}
		File.WriteAllText (filepath, data.ToJson ());
    }

    public void HandleBtnSkip() {
		// The Play callback also restores these views once EndPlay finishes. These lines show the
		// content list right away.
		Singleton<OperaPlayer>.Instance.EndPlay ();
		transform.Find("ScrollView/Viewport/Content").gameObject.SetActive(true);
		transform.Find ("SkipObj").gameObject.SetActive(false);
    }
}
