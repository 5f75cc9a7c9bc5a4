/*
 * On Start, creates a "Google Play" child GameObject and attaches GooglePlay.Games to it, which
 * triggers that component's setup and sign-in.
 */
using UnityEngine;

namespace SceneScripts {
    public class GooglePlayServicesPlugin : MonoBehaviour, DreamSceneScript {
        GameObject mHolder;

        void Start() {
            mHolder = new GameObject("Google Play");
            mHolder.transform.parent = gameObject.transform;
            mHolder.AddComponent<GooglePlay.Games>();
        }

        public string GetName() {
            return "Google Play";
        }
    }
}
