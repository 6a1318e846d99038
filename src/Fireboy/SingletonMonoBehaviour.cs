using UnityEngine;

namespace Fireboy
{
    /// <summary>
    /// The same singleton as Singleton, under the name that the managers' callers use.
    /// </summary>
    public class SingletonMonoBehaviour<T> : Singleton<T> where T : MonoBehaviour
    {
    }
}
