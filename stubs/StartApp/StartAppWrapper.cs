// Stand-in for the StartApp ad SDK's wrapper: no ad is loaded or shown.
using UnityEngine;

namespace StartApp
{
    public static class StartAppWrapper
    {
        public static void loadAd() => Debug.Log("StartApp: loadAd");

        /// <summary>False: no exit ad takes the back key.</summary>
        public static bool onBackPressed(string gameObjectName) => false;
    }
}
