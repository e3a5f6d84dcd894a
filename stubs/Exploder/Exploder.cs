// Stand-in for Exploder (mesh explosion plug-in): plain; ExplodeObject deactivates the object and reports the end.
using UnityEngine;

namespace Exploder
{
    public class ExploderObject : MonoBehaviour
    {
        public enum ExplosionState
        {
            ExplosionStarted,
            ExplosionFinished
        }

        public delegate void OnExplosion(float timeMS, ExplosionState state);

        public void ExplodeObject(GameObject obj, OnExplosion callback)
        {
            Debug.Log("Exploder.ExplodeObject " + obj.name);
            if (callback != null)
            {
                // Both callbacks come at once with a time of 0, and the object is only
                // deactivated; the real Exploder breaks the mesh into fragments over later frames.
                callback(0f, ExplosionState.ExplosionStarted);
            }
            obj.SetActive(false);
            if (callback != null)
            {
                callback(0f, ExplosionState.ExplosionFinished);
            }
        }
    }
}

namespace Exploder.Utils
{
    public static class ExploderSingleton
    {
        private static ExploderObject instance;

        public static ExploderObject Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("Exploder");
                    Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<ExploderObject>();
                }
                return instance;
            }
        }
    }
}
