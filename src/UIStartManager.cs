using UnityEngine;
using UnityEngine.UI;

public class UIStartManager : MonoBehaviour
{
    public Button fbBtn;

    private static UIStartManager instance;
    public static UIStartManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }
}
