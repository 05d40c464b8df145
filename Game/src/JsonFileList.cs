/*
 * Plain data holder: a platform string and a string-to-string files map, both non-null by default.
 */
using System.Collections.Generic;

public class JsonFileList
{
	public string platform = "";

	public Dictionary<string, string> files = new Dictionary<string, string>();
}
