/*******************************************************************
* シーン遷移では破棄されない
* 明示的に破棄することも可能
*******************************************************************/
using UnityEngine;

namespace CalbeTia.Object
{
    /// <summary>
    /// Creates a hidden holder object on first access that survives scene loads.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
    {
        //-------------------------------
        protected static T instance;

        //-------------------------------
        public static T Instance
        {
            get
            {
                // 未生成の場合は生成
                if (instance == null)
                {
                    var type = typeof(T);
                    var gameObject = new GameObject();
                    gameObject.name = type.Name + "(singleton)";

                    instance = gameObject.AddComponent<T>();
                    DontDestroyOnLoad(gameObject);
                    SingletonManager.monoBehaviours.Add(instance);
                }

                return instance;
            }
            private set { instance = value; }
        }

        //-------------------------------
        // 長いのでショートカット
        public static T I
        {
            get { return Instance; }
        }

        //-------------------------------
        /*
         * 派生先 virtual を使わない場合
         * MonoBehaviour に Awake を持たせたい場合、
         * 以下のように対応を要します。
         * 
         * new protected virtual void Awake() {
         * }
         * 
         * 子クラスの Awake() から base.Awake() を
         * 呼び出す必要はありません。
         */
        protected virtual void Awake()
        {
        }

        //-------------------------------
        public virtual void OnDestroy()
        {
            // Clearing the instance lets the next access create a new singleton after destruction;
            // an old object destroyed after its successor was made leaves the successor alone.
            if (instance != this)
            {
                return;
            }
            if (SingletonManager.monoBehaviours.Contains(instance))
            {
                SingletonManager.monoBehaviours.Remove(instance);
            }

            // 破棄されかけている場合に
            // もう一度破棄しようとしないように
            instance = null;
        }

        protected void DestroyImpl(float t = 0.0f)
        {
            if (SingletonManager.monoBehaviours.Contains(instance))
            {
                SingletonManager.monoBehaviours.Remove(instance);
            }

            // The object is destroyed after t seconds, but the instance is cleared at once, so an
            // access in between creates a second object.
            Destroy(instance.gameObject, t);
            instance = null;
        }

        //-------------------------------
        public static void Destroy(float t = 0.0f)
        {
            if (instance != null)
            {
                instance.DestroyImpl(t);
                instance = null;
            }
        }
    }
}
