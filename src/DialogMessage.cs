using Fireboy;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message box with a title; closing it runs the callback given when it was opened, once.
/// </summary>
public class DialogMessage : SingletonMonoBehaviour<DialogMessage>
{
    [SerializeField] GameObject dialog;
    [SerializeField] Text titleText;
    [SerializeField] Text messageText;
    System.Action onClose;

    public void OpenDialog(string title, string message, System.Action onClose)
    {
        titleText.text = title;
        messageText.text = message;
        this.onClose = onClose;
        dialog.SetActive(true);
    }

    public void OnCloseBtnClicked()
    {
        dialog.SetActive(false);
        System.Action callback = onClose;
        onClose = null;
        callback?.Invoke();
    }
}
