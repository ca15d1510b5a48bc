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
                    // The second null check inside the lock keeps two threads from each
                    // creating an instance.
                    lock (_lock_object)
                    {
                        if (instance != null)
                        {
                            return instance;
                        }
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

        public static void Destroy()
        {
            // Reads the field, so no object is created only to be removed.
            if (instance != null)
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
