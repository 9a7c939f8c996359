using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// One instance per scene: the one placed in the scene, else a new object named by the class's
    /// Prefab attribute.
    /// </summary>
    public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                if (_instance == null)
                {
                    var prefab = (PrefabAttribute)System.Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
                    _instance = new GameObject(prefab != null ? prefab.Name : typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
