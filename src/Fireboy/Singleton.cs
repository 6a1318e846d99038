/*
 * Gives a MonoBehaviour type a lazily found shared instance: Instance searches the scene with
 * FindObjectOfType on first use, caches the result and logs an error if none exists. Awake keeps
 * the cached instance and destroys only the component of any other copy, leaving its GameObject in
 * place.
 */
using UnityEngine;

namespace Fireboy
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));

                    if (instance == null)
                    {
                        Debug.LogError(typeof(T) + "is nothing");
                    }
                }

                return instance;
            }
        }

        public virtual void Awake()
        {
            CheckInstance();
        }

        protected bool CheckInstance()
        {
            if (this == Instance)
            {
                return true;
            }
            Destroy(this);
            return false;
        }
    }
}
