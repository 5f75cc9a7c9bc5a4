/*
 * On Start, creates a "Tapsell Wrapper" child GameObject and attaches a TapsellWrapper to it.
 */
using UnityEngine;

namespace SceneScripts {
    public class TapsellPlugin : MonoBehaviour, DreamSceneScript {
        void Start() {
            var holder = new GameObject("Tapsell Wrapper");
            holder.transform.parent = gameObject.transform;
            holder.AddComponent<TapsellAds.TapsellWrapper>();
        }

        public string GetName() {
            return "Tapsell";
        }
    }
}
