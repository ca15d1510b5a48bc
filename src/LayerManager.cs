/*
 * Keeps the novel engine's display objects in numbered layers, each holding one GameObject plus
 * the command lines needed to rebuild it. Initialize must run first: it clears old layers and
 * finds or creates a full-size root under each given canvas, and GetCanvas uses that root as the
 * parent. Get and Set create or replace a layer's object, the Remove overloads destroy it, and
 * UpdateSort reorders siblings so lower layer numbers sit behind higher ones. Any setter creates
 * an entry on demand, so an entry can exist with no object.
 */
using System;
using System.Collections.Generic;
using CalbeTia.Object;
using UnityEngine;

/// <summary>
/// レイヤーマネージャー
/// 表示レイヤーを番号順に親キャンバスへ並べ、復元用のコマンド行をレイヤーごとに保持する
/// </summary>
public class LayerManager : SingletonMonoBehaviour<LayerManager>
{
    /// <summary>
    /// レイヤー情報
    /// </summary>
    public class LayerInfo
    {
        public GameObject gameObject;

        /// <summary>
        /// 表示コマンド行（タブ区切り）
        /// </summary>
        public string data = string.Empty;

        /// <summary>
        /// キャラクター更新コマンド行（タブ区切り）
        /// </summary>
        public string effect = string.Empty;
    }

    /// <summary>
    /// キャンバス内でレイヤーをまとめるオブジェクトの名前
    /// </summary>
    private const string ROOT_NAME = "NovelEngine.Layers";

    private GameObject[] roots = new GameObject[0];
    /// <summary>
    /// SortedDictionary keeps its keys in ascending order, which UpdateSort relies on. Keys are
    /// exact floats, so two layers count as one only when the values are equal.
    /// </summary>
    private SortedDictionary<float, LayerInfo> layers = new SortedDictionary<float, LayerInfo>();

    /// <summary>
    /// レイヤーの親を取得する（トランジションは2番目のキャンバス）
    /// </summary>
    public static Func<float, GameObject> GetCanvas = (layer) =>
    {
        // Layers at TRANSITION (600) or above go to the second root when one exists. With a single
        // canvas, every layer shares roots[0].
        return I.roots[(layer >= Layer.TRANSITION && I.roots.Length > 1) ? 1 : 0];
    };

    /// <summary>
    /// 全レイヤー
    /// </summary>
    public static IEnumerable<KeyValuePair<float, LayerInfo>> Layers
    {
        get { return I.layers; }
    }

    /// <summary>
    /// 初期化する。既存のレイヤーは破棄する。
    /// </summary>
    /// <param name="parentCanvas">親キャンバス</param>
    public static void Initialize(GameObject[] parentCanvas)
    {
        // Old layers are destroyed and forgotten before the new roots are set, so no entry still
        // points at an object under the previous canvases.
        Remove();

        I.roots = new GameObject[parentCanvas.Length];
        for (int i = 0; i < parentCanvas.Length; ++i)
        {
            var canvas = parentCanvas[i].transform;
            var root = canvas.Find(ROOT_NAME);
            // An existing root is reused, so calling Initialize again on the same canvas does not
            // stack a second root.
            if (root == null)
            {
                var obj = new GameObject(ROOT_NAME);
                var rectTransform = obj.AddComponent<RectTransform>();
                rectTransform.SetParent(canvas, false);
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = Vector2.one;
                rectTransform.sizeDelta = Vector2.zero;
                rectTransform.localPosition = Vector3.zero;
                rectTransform.localScale = Vector3.one;
                // The root is placed first among the canvas's children, so the layers render
                // behind the rest of that canvas's UI.
                rectTransform.SetAsFirstSibling();
                root = rectTransform;
            }
            I.roots[i] = root.gameObject;
        }
    }

    /// <summary>
    /// レイヤーのオブジェクトを取得する。無ければ T を持つオブジェクトを作る。
    /// </summary>
    public static GameObject Get<T>(LayerItem item, float layer) where T : Component
    {
        // info is fetched before Set runs. Set looks up the same entry and fills its gameObject,
        // so the return line sees the new object.
        var info = GetInfo(layer);
        if (info.gameObject == null)
        {
            var obj = new GameObject(item.ToString());
            obj.AddComponent<RectTransform>();
            obj.AddComponent<T>();
            // T is added only when the layer has no object yet. An existing object is returned as
            // it is, whatever components it has.
            Set(layer, item, obj);
        }
        return info.gameObject;
    }

    /// <summary>
    /// レイヤーにオブジェクトを置く。前のオブジェクトは破棄する。
    /// </summary>
    public static void Set(float layer, LayerItem item, GameObject obj)
    {
        var info = GetInfo(layer);
        // Setting the same object again keeps it alive and only reparents it.
        if (info.gameObject != null && info.gameObject != obj)
        {
            UnityEngine.Object.Destroy(info.gameObject);
        }
        info.gameObject = obj;
        // worldPositionStays false keeps the object's local layout relative to the new root.
        obj.transform.SetParent(GetCanvas(layer).transform, false);
    }

    public static bool Contains(float layer)
    {
        return I.layers.ContainsKey(layer);
    }

    /// <summary>
    /// レイヤーを破棄する。
    /// </summary>
    public static void Remove(float layer)
    {
        LayerInfo info;
        if (I.layers.TryGetValue(layer, out info))
        {
            if (info.gameObject != null)
            {
                UnityEngine.Object.Destroy(info.gameObject);
            }
            I.layers.Remove(layer);
        }
    }

    /// <summary>
    /// 全レイヤーを破棄する。
    /// </summary>
    public static void Remove()
    {
        foreach (var info in I.layers.Values)
        {
            if (info.gameObject != null)
            {
                UnityEngine.Object.Destroy(info.gameObject);
            }
        }
        // Unity defers Object.Destroy to the end of the frame, so objects may still exist briefly
        // after the entries are cleared.
        I.layers.Clear();
    }

    /// <summary>
    /// 復元用の表示コマンド行を設定する。
    /// </summary>
    public static void SetData(float layer, string data)
    {
        // Writing data creates the entry if needed, so Contains then returns true even without an
        // object.
        GetInfo(layer).data = data;
    }

    /// <summary>
    /// 復元用の表示コマンド行を取得する。無ければ空文字。
    /// </summary>
    public static string GetData(float layer)
    {
        LayerInfo info;
        // Unlike SetData, reading never creates an entry.
        return I.layers.TryGetValue(layer, out info) ? info.data : string.Empty;
    }

    /// <summary>
    /// 復元用のキャラクター更新コマンド行を設定する。
    /// </summary>
    public static void SetEffect(float layer, string effect)
    {
        GetInfo(layer).effect = effect;
    }

    /// <summary>
    /// レイヤー番号順に表示順を並べ替える。
    /// </summary>
    public static void UpdateSort()
    {
        // Values come out in ascending layer order, so each later SetAsLastSibling moves a higher
        // layer in front within its root. For example, layer 100 ends up behind layer 200.
        foreach (var info in I.layers.Values)
        {
            if (info.gameObject != null)
            {
                info.gameObject.transform.SetAsLastSibling();
            }
        }
    }

    private static LayerInfo GetInfo(float layer)
    {
        LayerInfo info;
        if (!I.layers.TryGetValue(layer, out info))
        {
            info = new LayerInfo();
            I.layers.Add(layer, info);
        }
        return info;
    }
}
