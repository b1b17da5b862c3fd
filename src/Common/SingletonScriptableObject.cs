using UnityEngine;

namespace m039.Common
{
    /// <summary>
    /// One shared asset of type T: loaded from the resources when the type says so, else made.
    /// </summary>
    public class SingletonScriptableObject<T> : ScriptableObject where T : SingletonScriptableObject<T>
    {
        private static T _sInstance;

        public static T Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    var created = CreateInstance<T>();
                    _sInstance = created.UseResourceFolder ? Resources.Load<T>(created.PathToResource) : null;
                    if (_sInstance == null)
                    {
                        _sInstance = created;
                    }
                }

                return _sInstance;
            }
        }

        protected virtual bool UseResourceFolder => false;

        protected virtual string PathToResource => typeof(T).Name;
    }
}
