/*
 * Hands out pooled copies of prefabs by key. GetItem reuses an inactive copy under that key, or
 * instantiates the prefab listed for it, then activates the copy and returns its component T.
 * Despaw hides a copy after a delay by coroutine, which makes it reusable.
 */
using System.Collections;
using System.Collections.Generic;
using Fireboy;
using UnityEngine;

[System.Serializable]
public class ContentItem
{
    public string key;
    public GameObject prefab;
}

/// <summary>
/// Pools copies of the listed prefabs: an inactive copy is reused before a new one is made.
/// </summary>
public class ContentMgr : SingletonMonoBehaviour<ContentMgr>
{
    [SerializeField] List<ContentItem> items;
    Dictionary<string, List<GameObject>> pool = new Dictionary<string, List<GameObject>>();

    public T GetItem<T>(string key) where T : Component
    {
        if (!pool.TryGetValue(key, out List<GameObject> copies))
        {
            copies = new List<GameObject>();
            pool[key] = copies;
        }
        // Destroyed copies compare equal to null and are skipped.
        GameObject item = copies.Find(copy => copy != null && !copy.activeSelf);
        if (item == null)
        {
            // The key must be listed in items; otherwise Find gives null and reading its prefab
            // throws.
            item = Instantiate(items.Find(content => content.key == key).prefab);
            copies.Add(item);
        }
        item.SetActive(true);
        return item.GetComponent<T>();
    }

    public void Despaw(GameObject item, float delay)
    {
        StartCoroutine(IEDespaw(item, delay));
    }

    IEnumerator IEDespaw(GameObject item, float delay)
    {
        yield return new WaitForSeconds(delay);
        item.SetActive(false);
    }
}
