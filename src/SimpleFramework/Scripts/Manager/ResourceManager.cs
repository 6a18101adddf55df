/*
 * Loads sprites from AssetBundle files under StreamingAssets. Bundle names are lowercased and
 * given the .unity3d extension, so "UI" is read from "ui.unity3d".
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SimpleFramework.Manager
{
    /// <summary>
    /// 从StreamingAssets下的AssetBundle加载资源，AssetBundle加载后缓存，重新初始化时卸载（场景重新载入后也是）
    /// </summary>
    public class ResourceManager : MonoBehaviour
    {
        private string bundlePath;
        /// <summary>
        /// Static, so every ResourceManager instance shares one cache. An Initialize on any
        /// instance empties it for all of them.
        /// </summary>
        private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

        public void Initialize()
        {
            bundlePath = Application.streamingAssetsPath;
            foreach (AssetBundle bundle in bundles.Values)
            {
                if (bundle != null)
                {
                    bundle.Unload(false);
                }
            }
            bundles.Clear();
        }

        public Sprite LoadSpriteAsset(string abname, string assetname)
        {
            AssetBundle bundle;
            if (!bundles.TryGetValue(abname, out bundle))
            {
                // Initialize must run first, because it sets bundlePath. A bundle that fails to
                // load is cached as null, so later calls return null without retrying until the
                // next Initialize.
                bundle = AssetBundle.LoadFromFile(Path.Combine(bundlePath, abname.ToLower() + ".unity3d"));
                bundles[abname] = bundle;
            }
            return bundle == null ? null : bundle.LoadAsset<Sprite>(assetname);
        }
    }
}
