/*
 * Binds Android implementations into the game's shared static hooks: image sharing, the crypto
 * provider, the store links for rating and for other games, and ad show and hide. The ad manager
 * object is created only on the first Load. Every later call reuses the stored instance and
 * rebinds GameState's ad actions to it.
 */
using UnityEngine;
using GoogleMobileAds.Api;


namespace Assets.Scripts.Android
{
    public class AndroidLoader : MonoBehaviour
    {
        public static bool IsAdInitialized = false;
        public static AndroidAdManager _AdManager;
        public static void Load()
        {
            ShareManager.ShareAction = AndroidShareManager.ShareImage;
            IngameCryptoManager.Provider = new AndroidCryptoProvider();

            GameState.RateAction = () =>
            {
                Application.OpenURL("market://details?id=evrilin.RainbowStack");
            };

            GameState.OtherGamesAction = () =>
            {
                Application.OpenURL("market://details?id=at.evrilin.colorpath");
            };


            if (!IsAdInitialized)
            {
                _AdManager = new GameObject("AdMan").AddComponent<AndroidAdManager>();
            }
            IsAdInitialized = true;
            GameState.HideAdAction = _AdManager.Hide;
            GameState.ShowAdAction = _AdManager.Show;
        }
    }
}
