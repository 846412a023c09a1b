using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Server URLs and the local layout of downloaded files. Server paths start with "/" and are
/// appended to domain as they are; every local path is under Application.persistentDataPath and
/// is computed the same way at download and when the file is used.
/// </summary>
public static class LocalPathUtils
{
    /// <summary>
    /// Base URL of the content server, without a trailing slash; the start sets it.
    /// </summary>
    public static string domain;

    /// <summary>
    /// Base URL for native-host builds: the same server as domain.
    /// </summary>
    public static string domainSollabex
    {
        get { return domain; }
    }

    /// <summary>
    /// The "one game's JSON" endpoint (POST, header exerciseid).
    /// </summary>
    public static string API_JSON_GAME
    {
        get { return domain + "/api/game/json"; }
    }

    /// <summary>
    /// Download URL of a server path; an absolute URL is returned unchanged. An empty path gives
    /// the bare domain, which the server answers with an error like any missing file.
    /// </summary>
    public static string GetURLString(string path)
    {
        if (!string.IsNullOrEmpty(path) && (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
            || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
        {
            return path;
        }

        return domain + path;
    }

    public static string GetVideoInGame(string exerciseId)
    {
        return Path.Combine(Application.persistentDataPath, "VideoGame", exerciseId + ".mp4");
    }

    /// <summary>
    /// Presentation videos keep their server path under the VideoGameTT folder; a path that would
    /// leave that folder keeps only its file name.
    /// </summary>
    public static string GetVideoInGameTT(string serverVideoPath)
    {
        string root = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "VideoGameTT"));
        string local = Path.GetFullPath(Path.Combine(root, serverVideoPath.TrimStart('/', '\\')));
        if (!local.StartsWith(root + Path.DirectorySeparatorChar))
        {
            local = Path.Combine(root, Path.GetFileName(serverVideoPath));
        }

        return local;
    }

    public static string GetVideoTrial(string folder, string exerciseId)
    {
        return Path.Combine(Application.persistentDataPath, folder, exerciseId + ".mp4");
    }

    public static string GetAudioGameSpeech(string folder, string fileName)
    {
        return Path.Combine(Application.persistentDataPath, folder, fileName + ".mp3");
    }

    /// <summary>
    /// Local file of an exercise's AssetBundle, opened later with AssetBundle.LoadFromFile.
    /// </summary>
    public static string GetMiniGameData(string exerciseId)
    {
        return Path.Combine(Application.persistentDataPath, "MiniGame", exerciseId);
    }
}
