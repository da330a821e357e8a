using UnityEngine;

public static class FBUtil
{
    public static void Log(string message)
    {
        Debug.Log("FB: " + message);
    }

    public static void LogError(string message)
    {
        Debug.LogError("FB: " + message);
    }

    // The graph query for a picture; its answer carries the picture's address in data.url. A size
    // of 0 is left out.
    public static string GetPictureURL(string id, int width, int height, string type = "normal")
    {
        string url = "/" + id + "/picture?redirect=false&type=" + type;
        if (width > 0)
        {
            url += "&width=" + width;
        }
        if (height > 0)
        {
            url += "&height=" + height;
        }
        return url;
    }
}
