using UnityEngine;

namespace RibotFramework
{
    /// <summary>
    /// One instance of T: the one placed in the scene lives with its scene; without one, an
    /// instance is made on first use and kept across scenes. Instance never returns a destroyed
    /// object.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                if (instance == null)
                {
                    var owner = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(owner);
                    instance = owner.AddComponent<T>();
                }
                return instance;
            }
        }

        public virtual void Awake()
        {
            if (instance == null)
            {
                instance = this as T;
            }
        }
    }
}
