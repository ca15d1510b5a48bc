/*
 * Keeps static registries of live singletons, one for plain objects and one for MonoBehaviours,
 * and can log their type names. The singleton base classes add to and remove from these lists.
 * Dump writes one message per list, and only when logging is true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalbeTia.Object
{
    public class SingletonManager
    {
        //-------------------------------
        // object
        public static List<System.Object> objects = new List<System.Object>();

        //-------------------------------
        // monoBehaviour
        public static List<MonoBehaviour> monoBehaviours = new List<MonoBehaviour>();

        //-------------------------------
        //  ログ
        public static bool logging = false;

        //-------------------------------
        public static void Dump()
        {
            string str = string.Empty;

            str = "SingletonObject\n";
            foreach (var obj in objects)
            {
                str += " " + obj.GetType().FullName + "\n";
            }

            Log(str);

            str = "SingletonMonoBehaviours\n";
            foreach (var obj in monoBehaviours)
            {
                str += " " + obj.GetType().FullName + "\n";
            }

            Log(str);
        }

        //-------------------------------
        private static void Log(string message)
        {
            // Messages are dropped unless logging is set, so by default Dump builds its strings
            // but nothing is shown.
            if (logging)
            {
                Debug.unityLogger.Log("SingletonManager", message);
            }
        }
    }
}
