/*
 * Shows a screen whose send bubble is enabled only while both Wi-Fi and location are connected,
 * and lists past history rows from the "ice" CSV. A successful send starts an ending. Start and
 * every OnResume cache the connection states, and TrySend checks those cached values rather than
 * the live managers.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

namespace LostPhone
{
    public class ICEApp : AbstractApp
    {
        public CanvasGroup infoPopup;
        /// <summary>
        /// Tracks the popup's logical state for Back, independent of the half-second fade.
        /// </summary>
        private bool popupVisible = false;

        public GameObject bubbleEnabledContainer;
        public GameObject bubbleDisabledContainer;
        public GameObjectPool historyPool;

        private bool locationEnabled;
        private bool wifiConnected;

        private void Start()
        {
            locationEnabled = LocationManager.Instance.Connected;
            wifiConnected = WifiManager.Instance.Connected;
            RefreshView();
            var history = CSVImporter.Instance.ParseFile<CSVICE>("ice", l => new CSVICE(l));
            // Each row gets its list index so ICEEntry can alternate colours; rows are spawned
            // once and never rebuilt.
            for (int i = 0; i < history.Count; i++)
                historyPool.Spawn().GetComponent<ICEEntry>().Show(history[i], i);
        }

        private void RefreshView()
        {
            // Both connections are required; losing either shows the disabled bubble.
            bool enabled = wifiConnected && locationEnabled;
            bubbleEnabledContainer.SetActive(enabled);
            bubbleDisabledContainer.SetActive(!enabled);
        }

        public override void OnResume()
        {
            locationEnabled = LocationManager.Instance.Connected;
            wifiConnected = WifiManager.Instance.Connected;
            RefreshView();
        }

        public override bool Back()
        {
			if (popupVisible)
			{
                ClosePopup();
                return true;
			}
            return false;
        }

        public void OpenPopup()
        {
            SoundManager.Instance.PlaySFX("pop");
            // Input is enabled at once, so the popup accepts touches while it is still fading in.
            infoPopup.interactable = true;
            infoPopup.blocksRaycasts = true;
            infoPopup.DOFade(1f, 0.5f);
            popupVisible = true;
        }

        public void ClosePopup()
        {
            // Input is cut immediately while the popup fades out over 0.5 seconds.
            infoPopup.interactable = false;
            infoPopup.blocksRaycasts = false;
            infoPopup.DOFade(0f, 0.5f);
            popupVisible = false;
        }

        public void TrySend()
        {
            // Wi-Fi is checked first, so with both off only the network toast appears.
            if (!wifiConnected)
            {
                NotificationManager.Instance.Toast(LocalizationManager.Instance.GetText("ice-network-error"), 2f);
                return;
            }

            if (!locationEnabled)
            {
                NotificationManager.Instance.Toast(LocalizationManager.Instance.GetText("ice-location-error"), 2f);
                return;
            }

            SoundManager.Instance.PlaySFX("success");
            AchievementManager.Instance.Unlock("ICE_end");
            // Success also unlocks an achievement before launching ending 1.
            EndingManager.Instance.LaunchEnding(1);
        }
    }
}
