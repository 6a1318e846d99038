using Fireboy;
using UnityEngine;

/// <summary>
/// Each child of this object is a page; one page shows at a time.
/// </summary>
public class UIManager : SingletonMonoBehaviour<UIManager>
{
    public void ShowPage(string pageName)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject page = transform.GetChild(i).gameObject;
            page.SetActive(page.name == pageName);
        }
    }
}
