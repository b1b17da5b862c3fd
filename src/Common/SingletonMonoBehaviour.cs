using UnityEngine;

namespace m039.Common
{
    /// <summary>
    /// The one live T of the scene, found when first asked for. It is made on a new GameObject
    /// only when the type allows it.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>, new()
    {
        private static T _sInstance;

        public static T Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    _sInstance = FindObjectOfType<T>();
                    if (_sInstance == null && new T().ShouldCreateIfNotExist)
                    {
                        _sInstance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }

                return _sInstance;
            }
        }

        protected virtual bool ShouldCreateIfNotExist => true;

        /// <summary>
        /// Forgets the instance, so the next scene's one is found.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(_sInstance, this))
            {
                _sInstance = null;
            }
        }
    }
}
