using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a popup by its id: the server's error values of Constants name the login and version
/// popups.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public const int POPUP_CONNECTION = 0;

    // By id: connection, login, version.
    public List<GameObject> popups;

    private static PopupManager instance;
    public static PopupManager Instance { get { return instance; } }

    void Awake()
    {
        if (Instance != null)
        {
            return;
        }
        instance = this;
    }

    public void ShowPopup(int id)
    {
        popups[id].SetActive(true);
    }
}
