/*
 * Finds a GameObject by name within one loaded scene. It first runs a depth-first search over each
 * root's hierarchy, which walks Transform children directly and so also reaches inactive objects.
 * If that fails, it falls back to Transform.Find under each root, which resolves slash-separated
 * paths.
 */
using UnityEngine;

namespace CalbeTia
{
    /// <summary>
    /// GameObject 関連の処理群
    /// </summary>
    public static class GameObjectUtil
    {
        /// <summary>
        /// 指定シーンのオブジェクトを名前で探す（非アクティブも含む）
        /// 階層内に無い場合はルート直下を Transform.Find で引く（パス指定も可）
        /// </summary>
        /// <param name="sceneName">シーン名</param>
        /// <param name="objectName">オブジェクト名</param>
        public static GameObject Find(string sceneName, string objectName)
        {
            // GetSceneByName only knows loaded scenes, so an unknown or unloaded name gives an
            // invalid scene and a null result.
            var scene = UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName);
            if (!scene.IsValid())
            {
                return null;
            }
            var roots = scene.GetRootGameObjects();
            foreach (var root in roots)
            {
                var found = Find(root.transform, objectName);
                if (found != null)
                {
                    return found.gameObject;
                }
            }
            // This loop runs only when no object's own name matched, so a value such as
            // "Panel/Button" is resolved relative to each root in turn.
            foreach (var root in roots)
            {
                var child = root.transform.Find(objectName);
                if (child != null)
                {
                    return child.gameObject;
                }
            }
            return null;
        }

        static Transform Find(Transform parent, string name)
        {
            // The search is pre-order: a node is tested before its children, so the first match in
            // hierarchy order wins, and that match may be the root itself.
            if (parent.name == name)
            {
                return parent;
            }
            for (var i = 0; i < parent.childCount; i++)
            {
                var found = Find(parent.GetChild(i), name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
