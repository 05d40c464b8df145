/*
 * Loads a node script, which is a JSON array, and plays it as a dependency graph. InitOpera reads
 * the file by name, turns each node's comma-separated pre_nodes indices into child_list entries on
 * those nodes, and adds one played flag per node. Play shows PlayOperaUI and, once its Init
 * callback fires, starts each node with empty pre_nodes. Nodes run by reflection. PlayChildrenNode
 * marks a node played and starts the children whose pre_nodes have all played. EndPlay tears
 * everything down.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

public class OperaModel {
	public float x;

	public float y;

	public float time_delay;

	public string pre_nodes= "";
}

public class OperaPlayer : Singleton<OperaPlayer> {
	private string _opera_dat_path = Application.dataPath + "/StreamingAssets/zEditorOnly/opera/script/";

	private JsonData read_dat;

	public JsonData readData{
        get {
            return read_dat;
		}
	}

	private System.Action _fishiCallback;
	private bool _isPlaying = false;
	public bool IsPlaying{
        get
        {
			return _isPlaying;
        }
    }
	private PlayOperaUI playUI_;

	private Dictionary<int, Charater> _actors = new Dictionary<int, Charater>();
	/// <summary>
	/// Holds one flag per script node, set by PlayChildrenNode. Its indices match read_dat, so
	/// InitOpera fills it and ClearAll empties it.
	/// </summary>
	private List<bool> _playTrack = new List<bool>();

	public void InitOpera(String opera_name){
		if (opera_name == null || opera_name == "") {
			return;
		}
		string filePath = "zEditorOnly/opera/script/" + opera_name + ".json";
		string dat = Util.ReadAllTextFromStreamingAssets (filePath);
		// A missing file reads as "", which LitJson turns into an empty JsonData, not null.
		read_dat = dat == "" ? null : JsonMapper.ToObject (dat);
		if (read_dat == null) {
			Debug.LogError ("文件不存在: " + filePath);
			return;
		}
		for (int i = 0; i < read_dat.Count; i++) {
			// Every node gets an empty child_list before any links are built, so the second loop
			// can add to any index.
			read_dat [i] ["child_list"] = new JsonData ();
			_playTrack.Add (false);
		}
		for (int i = 0; i < read_dat.Count; i++) {
			string pre_list = read_dat [i] ["pre_nodes"].ToString ();
			if (pre_list != "") {
				string[] preArray = pre_list.Split (',');
				foreach (string s in preArray) {
					int preNode = int.Parse (s);
					// Indices at or past the node count are skipped. For example, node 3 with
					// pre_nodes "0,2" is added to the child_list of nodes 0 and 2.
					if (preNode < read_dat.Count) {
						JsonData preData = read_dat [preNode];
						AddChildNode (preData, i);
					}
				}
			}
		}
    }
    private void AddChildNode(JsonData Node,int index) {
		// Listing the same pre node twice still adds the child only once.
		if (((System.Collections.IList)Node ["child_list"]).Contains (new JsonData (index)) == false) {
			Node ["child_list"].Add (index);
		}
	}

	public void Play(System.Action call_back){
		if (read_dat == null) {
			return;
		}
		this._fishiCallback = call_back;
		_isPlaying = true;
		playUI_ = Singleton<UIManager>.Instance.ShowUI<PlayOperaUI> (null);
		playUI_.Init (() => {
		                    for (int i = 0; i < read_dat.Count; i++) {
			                    if (read_dat [i] ["pre_nodes"].ToString() == "") {
				                    PlayNode (i);
			                    }
                            }
		              });
    }

    public void PlayNode(int inode) {
		if (_isPlaying == false) {
			return;
		}
		if (read_dat == null) {
			return;
		}
		if (inode >= read_dat.Count) {
			return;
		}
		JsonData NodeData = read_dat [inode];
		// The name field must resolve through Type.GetType to a type with a Play(JsonData, int)
		// method. A new instance is created for each run.
		Type type = Type.GetType(NodeData["name"].ToString());
		object obj = type.Assembly.CreateInstance (NodeData["name"].ToString());
        System.Reflection.MethodInfo method = type.GetMethod("Play");
		object[] param = new object[]{NodeData, inode};
		float time_delay = float.Parse (NodeData ["time_delay"].ToString ());
		if (time_delay > 0.0f) {
			MonoSingleton<TimerManager>.Instance.SetTimeOut (time_delay, () => {
					                                                 method.Invoke (obj, param);
				                                                 });
        } else {
			method.Invoke (obj, param);
		}
	}

	public void PlayChildrenNode(JsonData nodeData, int inode) {
		// The flag is set before the children are checked, so a child waiting only on this node
		// passes the TrueForAll test.
		_playTrack [inode] = true;
		if (nodeData ["child_list"].GetJsonType () == JsonType.Array) {
			for (int i = 0; i < nodeData ["child_list"].Count; i++) {
				int child = int.Parse (nodeData ["child_list"] [i].ToString ());
				// A child with several pre_nodes starts once, when the last of them has played.
				if (Array.TrueForAll (read_dat [child] ["pre_nodes"].ToString ().Split (','), s => int.Parse (s) >= _playTrack.Count || _playTrack [int.Parse (s)]))
					PlayNode (child);
			}
		}else if (CheckPlayEnd ()) {
			// child_list stays an untyped JsonData until AddChildNode adds to it, so only leaf
			// nodes reach this branch. Playback ends here once every flag is set.
			EndPlay ();
		}
    }

    public Charater GetActor(int idex) {
		if (_actors.ContainsKey (idex)) {
			return _actors [idex];
		}
		return null;
	}
	public void AddActor(int idex,Charater actor){
		// A second actor with an existing id is logged and dropped, and the first actor is kept.
		if (_actors.ContainsKey (idex)) {
			Debug.LogError ("添加了相同ID的演员");
			return;
		}
		_actors.Add (idex, actor);
	}
		
	public bool CheckPlayEnd(){
		for (int i = 0; i < _playTrack.Count; i++) {
			if (_playTrack [i] == false) {
				return false;
			}
		}
		return true;
	}

	public void EndPlay(){
		// ClearAll and the stored callback run only after both the camera reset and the UI close
		// have called back.
		Battle.instance.ReSetCameraFollow (true, () => {
			playUI_.CloseWithAction (() => {
				ClearAll ();
				_fishiCallback?.Invoke ();
                	                 });
            });
    }

    public void ClearAll() {
		foreach (KeyValuePair<int, Charater> kv in _actors) {
			kv.Value.Recycle ();
		}
		_actors.Clear ();
		read_dat = null;
		_playTrack.Clear ();
		_isPlaying = false;
	}
}
