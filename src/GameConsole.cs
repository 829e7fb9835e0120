using UnityEngine;
using UnityEngine.UI;
using TMPro;

#if UNITY_ASSERTIONS
using UnityEngine.Assertions;
#endif

public class GameConsole : SingletonMonoPrefab<GameConsole>
{
    [SerializeField] private Button buttonClear;
    [SerializeField] private TextMeshProUGUI labelLogs;
    [SerializeField] private bool enableLogs = true;

    public static void Log(string aMessage, bool aShowMethodName = false, int aFrame = 0)
    {
        if (Instance.enableLogs)
        {
            Instance.labelLogs.text += "\n" + aMessage;
            Instance.buttonClear.gameObject.SetActive(true);
        }

        Debug.Log(aMessage);
    }

    public static void LogFormat(string format, params object[] args)
    {
        if (Instance.enableLogs)
        {
            Instance.labelLogs.text += "\n" + string.Format(format, args);
            Instance.buttonClear.gameObject.SetActive(true);
        }

        Debug.LogFormat(format, args);
    }

    protected override void OnCreation()
    {
        if (!enableLogs)
            Destroy(transform.GetChild(0).gameObject);
        else
            buttonClear.onClick.AddListener(Clear);
    }

    private void Clear()
    {
        labelLogs.text = string.Empty;
        Instance.buttonClear.gameObject.SetActive(false);
    }
}
