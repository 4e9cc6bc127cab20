/*
 * Gates the "job" app behind a check of three contact entries. While online, each shown contact
 * gets a JobLoginEntry that also receives the full contact list. Contacts are picked first from
 * those never shown, then from those shown but never answered correctly, then from the rest, and
 * the pick is shuffled. The unlock is saved under an ES2 tag, and each OnResume while unlocked
 * switches again to "job". Init runs from Start or OnResume, whichever comes first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
    public class JobLoginApp : AbstractApp
    {
        public override string family
        {
            get
            {
                return "powerjob";
            }
        }

        public GameObject offlineView;
        public GameObject defaultView;

        /// <summary>
        /// Holds the last Wi-Fi state seen; OnResume redraws when it differs from the live state or
        /// the dirty flag is set.
        /// </summary>
        private bool connected;

        public GameObjectPool entriesPool;
        private List<LoginResultPair> currentResultPairs = new List<LoginResultPair>();

        public List<CSVJobContact> contacts;
        public Sprite[] portraits;
        public Transform submitButton;

        public GameObject warningMessage;

        public HomeIcon homeIcon;

        private bool inited = false;
        /// <summary>
        /// Once set it stays set, so the warning shows on every later redraw.
        /// </summary>
        private bool loginFailed = false;
        private bool unlocked = false;

        void Start()
        {
            if (!inited)
            {
                Init();
            }
        }

        private void Init()
        {
            contacts = CSVImporter.Instance.ParseFile<CSVJobContact>("jobcontacts", l => new CSVJobContact(l));
            // Removes the home profile and sorts the rest by name before portraits are attached.
            contacts.RemoveAll(c => c.name.GetInvariantText() == "Laura B.");
            contacts.Sort(CSVJobContact.SortByNameAscending);

            foreach (Sprite s in portraits)
            {
                // Every sprite in portraits is expected to match a contact, because Find's result
                // is used directly.
                contacts.Find(c => c.GetPortraitFilename() == s.name).portrait = s;
            }

            // Unlock persists across sessions; a missing key means locked.
            if (ES2.Exists("save?tag=JobLoginUnlocked")) {
                unlocked = ES2.Load<bool>("save?tag=JobLoginUnlocked");
            }
            else
            {
                unlocked = false;
            }

            connected = WifiManager.Instance.Connected;
            
            UpdateDisplay();

            LocalizationManager.Instance.RegisterApp(this);

            inited = true;
        }

        public override void OnResume()
        {
            if (!inited)
            {
                Init();
            }

            if (unlocked)
            {
                Unlock();
            }
            else
            {
                if ((connected != WifiManager.Instance.Connected) || isDirty)
                {
                    connected = WifiManager.Instance.Connected;
                    UpdateDisplay();
                }
            }
        }

        private void UpdateDisplay() {

            if (!connected)
            {
                offlineView.SetActive(true);
                defaultView.SetActive(false);
            }
            else
            {
                offlineView.SetActive(false);
                defaultView.SetActive(true);
                warningMessage.SetActive(loginFailed);

                List<CSVJobContact> contactsToShow = new List<CSVJobContact>();
                // Three buckets, all limited to showAtLogin contacts: unseen, seen but never
                // answered correctly, and seen and answered correctly at least once. With one
                // unseen and five never-correct contacts, one slot comes from the first bucket and
                // two from the second.
                List<CSVJobContact> unshownContacts = contacts.FindAll(c => !c.shownInLogin && c.showAtLogin);
                List<CSVJobContact> neverCorrectContacts = contacts.FindAll(c => c.shownInLogin && c.neverCorrectInLogin && c.showAtLogin);
                List<CSVJobContact> onceCorrectContacts = contacts.FindAll(c => c.shownInLogin && !c.neverCorrectInLogin && c.showAtLogin);

                int amountToShow = 3;

                contactsToShow.AddRange(unshownContacts.PickRandom(amountToShow));
                if (amountToShow - contactsToShow.Count > 0)
                {
                    contactsToShow.AddRange(neverCorrectContacts.PickRandom(amountToShow - contactsToShow.Count));
                }
                if (amountToShow - contactsToShow.Count > 0)
                {
                    contactsToShow.AddRange(onceCorrectContacts.PickRandom(amountToShow - contactsToShow.Count));
                }

                // Shuffled so display order does not follow bucket order.
                contactsToShow = contactsToShow.Shuffle().ToList();

                entriesPool.UnspawnAll();
                currentResultPairs.Clear();
                foreach (CSVJobContact contact in contactsToShow)
                {
                    GameObject go = entriesPool.Spawn();

                    LoginResultPair newResultPair = new LoginResultPair();
                    newResultPair.contact = contact;
                    newResultPair.loginEntry = go.GetComponent<JobLoginEntry>();
                    currentResultPairs.Add(newResultPair);
                    
                    go.GetComponent<JobLoginEntry>().Show(contact, contacts);
                    // Marking the contact shown moves it out of the unseen bucket on later
                    // redraws.
                    contacts.Find(c => c.name.GetInvariantText() == contact.name.GetInvariantText()).shownInLogin = true;
                }

                // Keeps the submit button after the newly spawned entries.
                submitButton.SetAsLastSibling();
            }

            isDirty = false;
        }

        /// <summary>
        /// Any empty entry stops with a toast and no penalty. Otherwise entries are checked in
        /// order, and each correct one clears neverCorrectInLogin until the first wrong one breaks
        /// the loop.
        /// </summary>
        public void CheckLogin()
        {
            foreach (LoginResultPair pair in currentResultPairs)
            {
                if (pair.loginEntry.isEmpty())
                {
                    NotificationManager.Instance.Toast(LocalizationManager.Instance.GetText("demo-powerjob-login-incomplete"), 2f);
                    return;
                }
            }

            bool allCorrect = true;
            foreach (LoginResultPair pair in currentResultPairs)
            {
                if (pair.loginEntry.isCorrect())
                {
                    contacts.Find(c => c.name.GetInvariantText() == pair.contact.name.GetInvariantText()).neverCorrectInLogin = false;
                }
                else
                {
                    allCorrect = false;
                    break;
                }
            }

            if (allCorrect)
            {
                SoundManager.Instance.PlaySFX("success");
                AchievementManager.Instance.Unlock("job_connect");
                Unlock();
            }
            else
            {
                SoundManager.Instance.PlaySFX("error");
                loginFailed = true;
                // A failure draws a fresh set of three and scrolls back to the top.
                Reset();
            }
        }

        private void Reset()
        {
            UpdateDisplay();
            GetComponent<ScrollRect>().normalizedPosition = Vector2.one;
        }

        /// <summary>
        /// Saves the flag, renames the home icon to "job", leaves this app and loads "job".
        /// </summary>
        private void Unlock()
        {
            unlocked = true;
            ES2.Save(true, "save?tag=JobLoginUnlocked");
            homeIcon.appName = "job";
            FakeOS.Instance.Back();
            FakeOS.Instance.LoadApp("job", true);
        }

        public struct LoginResultPair
        {
            public JobLoginEntry loginEntry;
            public CSVJobContact contact;
        }
        
    }

    public static class EnumerableExtension
    {
        /// <summary>
        /// Returns up to count items in random order, or fewer if the source is shorter.
        /// </summary>
        public static IEnumerable<T> PickRandom<T>(this IEnumerable<T> source, int count)
        {
            return source.Shuffle().Take(count);
        }

        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source)
        {
            // OrderBy draws one random key from 0 to 998 per element and, being stable, keeps the
            // original order for equal keys.
            return source.OrderBy(x => Random.Range(0, 999));
        }
    }

}
