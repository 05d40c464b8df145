using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>
/// The hot update (Const.UpdateMode on): the first start imports StreamingAssets's copy into the
/// repertory, then every start updates it from a patch folder on this machine.
/// </summary>
public class HotUpdateTests : GameTest
{
    readonly string patch = Path.Combine(Path.GetTempPath(), "gamepatch-" + Guid.NewGuid().ToString("N"));

    /// <summary>The patch folder's files for this platform, e.g. "lua/main.lua".</summary>
    string Remote(string path) => Path.Combine(patch, "LinuxPlayer", path);

    string Saved(string path) => Path.Combine(SaveDir, path);

    void Put(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Remote(path)));
        File.WriteAllText(Remote(path), text);
    }

    static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

    static string List(params string[] pathsAndMd5s)
    {
        var entries = new StringBuilder();
        for (int i = 0; i < pathsAndMd5s.Length; i += 2)
            entries.Append((i > 0 ? ", " : "") + "\"" + pathsAndMd5s[i] + "\": \"" + pathsAndMd5s[i + 1] + "\"");
        return "{\"files\": {" + entries + "}}";
    }

    static string Local(string path) => File.ReadAllText(Path.Combine(UnityEngine.Application.streamingAssetsPath, path));

    /// <summary>
    /// Starts with the switch on against the patch folder, runs frames until the downloader has no
    /// task left (the update has ended), then on to the login screen.
    /// </summary>
    void StartWithUpdate()
    {
        Restart("{\"curPassedMaxMapId\":0,\"isPlayedStartVideo\":true}");
        Const.UpdateMode = true;
        Const.VersionUpdateUrl = "file://" + patch + "/";
        FieldInfo hasTask = typeof(WwwDownloader).GetField("hasTask", BindingFlags.NonPublic | BindingFlags.Instance);
        var time = Stopwatch.StartNew();
        do
        {
            Engine.Step();
            Thread.Sleep(1);
        } while ((bool)hasTask.GetValue(WwwDownloader.instance) && time.ElapsedMilliseconds < 10000);
        Engine.Run(1);
    }

    RepertoryFile Repertory => LitJson.JsonMapper.ToObject<RepertoryFile>(File.ReadAllText(Saved("repertory.db")));

    public override void Dispose()
    {
        base.Dispose();
        if (Directory.Exists(patch)) Directory.Delete(patch, true);
    }

    [Fact]
    public void APatchChangesAddsAndRemovesFilesAndASecondStartDownloadsNothing()
    {
        // main.lua changed, util.lua gone, extra.lua and a resource new.
        Put("version", "1.0.0.1\n");
        Put("lua/main.lua", "print(\"main 1.0.0.1\")\n");
        Put("lua/extra.lua", "return 1\n");
        Put("lua/lua_list.json", List("main.lua", Md5("print(\"main 1.0.0.1\")\n"), "extra.lua", Md5("return 1\n")));
        Put("resource/more.txt", "more\n");
        Put("resource/resource_list.json", List("notice.txt", Md5(Local("resource/notice.txt")), "more.txt", Md5("more\n")));

        StartWithUpdate();
        RepertoryFile repertory = Repertory;
        Assert.True(repertory.firstInited);
        Assert.Equal("1.0.0.1", repertory.version);
        Assert.Equal(new[] { "main.lua", "extra.lua" }, repertory.luaFiles.Keys);
        Assert.Equal("print(\"main 1.0.0.1\")\n", File.ReadAllText(Saved("lua/main.lua")));
        Assert.Equal("return 1\n", File.ReadAllText(Saved("lua/extra.lua")));
        Assert.False(File.Exists(Saved("lua/util.lua")));
        Assert.Equal("more\n", File.ReadAllText(Saved("resource/more.txt")));
        // The unchanged resource stays where StreamingAssets has it.
        Assert.EndsWith("StreamingAssets/resource/notice.txt", repertory.resourceFiles["notice.txt"][1]);
        Assert.False(Directory.Exists(Saved("download")));
        Assert.Equal(0, Engine.Errors);
        Assert.NotNull(Engine.Find("LoginUI(Clone)"));

        // Nothing new: the lists match the repertory, so no file is fetched (none is left to fetch).
        File.Delete(Remote("lua/main.lua"));
        File.Delete(Remote("lua/extra.lua"));
        File.Delete(Remote("resource/more.txt"));
        string before = File.ReadAllText(Saved("repertory.db"));
        StartWithUpdate();
        Assert.Equal(0, Engine.Errors);
        Assert.Equal(before, File.ReadAllText(Saved("repertory.db")));
        Assert.Equal("return 1\n", File.ReadAllText(Saved("lua/extra.lua")));
    }

    [Theory]
    [InlineData(null, "lua_list.json获取失败")]
    [InlineData("not a list", "lua_list.json解析失败")]
    [InlineData("{\"files\": {\"../../outside.lua\": \"0\"}}", "文件路径错误 ../../outside.lua")]
    public void ABadRemoteListFailsTheUpdateAndLeavesTheRepertoryAsImported(string luaList, string error)
    {
        Put("version", "1.0.0.1\n");
        if (luaList != null) Put("lua/lua_list.json", luaList);

        StartWithUpdate();
        Assert.Contains("Error: [VersionManager] 版本更新失败 " + error, Engine.Log);
        RepertoryFile repertory = Repertory;
        Assert.Equal("1.0.0.0", repertory.version);
        Assert.Equal(new[] { "main.lua", "util.lua" }, repertory.luaFiles.Keys);
        Assert.Equal(Local("lua/util.lua"), File.ReadAllText(Saved("lua/util.lua")));
        Assert.False(File.Exists(Saved("outside.lua")));
        Assert.NotNull(Engine.Find("LoginUI(Clone)"));
    }
}
