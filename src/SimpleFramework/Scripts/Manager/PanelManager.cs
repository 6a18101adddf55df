/*
 * Creates a copy of a Resources prefab under a scene object found by name. If either lookup fails,
 * nothing is created and null is returned. The copy is renamed to the prefab path, which drops
 * Unity's "(Clone)" suffix.
 */
using UnityEngine;

namespace SimpleFramework.Manager
{
    public class PanelManager : MonoBehaviour
    {
        /// <summary>
        /// 在名为parentName的物体下创建Resources里的预设
        /// </summary>
        public GameObject CreateGameObjectOnParent(string prefabName, string parentName)
        {
            GameObject prefab = Resources.Load(prefabName) as GameObject;
            GameObject parent = GameObject.Find(parentName);
            if (prefab == null || parent == null)
            {
                return null;
            }
            GameObject go = Instantiate(prefab);
            go.name = prefabName;
            go.transform.SetParent(parent.transform);
            return go;
        }
    }
}
