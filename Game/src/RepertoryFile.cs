/*
 * Serialized form of repertory.db: a first-run flag, a version string, and two maps from key to
 * [type, path, md5].
 */
using System.Collections.Generic;

public class RepertoryFile
{
	public bool firstInited = false;
	public string version = "0.0.0.0";

	public Dictionary<string, List<string>> luaFiles = new Dictionary<string, List<string>>();

	public Dictionary<string, List<string>> resourceFiles = new Dictionary<string, List<string>>();
}
