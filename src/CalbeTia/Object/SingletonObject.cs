using System;

namespace CalbeTia.Object
{
    /// <summary>
    /// Lazily created plain singleton; Activator with nonPublic true allows private constructors.
    /// </summary>
    public class SingletonObject<T> where T : class, new()
    {
        static object _lock_object = new object();
        protected static volatile T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    // There is no second null check inside the lock, so two threads can each
                    // create an instance.
                    lock (_lock_object)
                    {
                        var type = typeof(T);
                        instance = Activator.CreateInstance(type, true) as T;
  
                        SingletonManager.objects.Add(instance);
                    }
                }
                return instance;
            }
        }

        public static T I
        {
            get { return Instance; }
        }

        public static void Destory()
        {
            // Reading Instance here creates the object if none exists, only to remove it.
            if (Instance != null)
            {
                if (SingletonManager.objects.Contains(instance))
                {
                    SingletonManager.objects.Remove(instance);
                }
                instance = null;
            }
        }
    }
}
