/*
 * Shows contact profiles built from three CSV files, with a home tab for one fixed profile, a
 * contacts tab listing the rest, and a details panel. Start attaches messages and two-way
 * connections to contact objects and assigns portraits by filename. It then hooks both tab widgets
 * and draws home and contacts. The main and details scroll views share one scrollbar and one
 * scroll shortcut, and OpenDetails and CloseDetails hand them back and forth. OnResume redraws
 * only after Start and when the inherited dirty flag is set.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
    public class JobApp : AbstractApp
    {
        /// <summary>
        /// Shares the "powerjob" family with JobLoginApp.
        /// </summary>
        public override string family
        {
            get
            {
                return "powerjob";
            }
        }

        #region Variables
        public GameObject detailsView;
        
        public ScrollRect mainScrollRect;
        public Scrollbar sharedScrollbar;
        public ScrollShortcut sharedScrollShortcut;

        public Sprite[] portraits;

        public TabWidget menuTabs;

        [Space]
        [Header("Contacts view components")]
        public GameObjectPool contactsEntriesPool;
        public ScrollRect contactsScrollRect;

        [Space]
        [Header("Home view components")]
        private CSVJobContact CSVLaura;
        public Image homePortrait;
        public TextMeshProUGUI homeName;
        public TextMeshProUGUI homeJob;
        public TextMeshProUGUI homeCity;
        public TextMeshProUGUI homeCompany;
        public TextMeshProUGUI homeAge;

        [Space]
        [Header("Details view components")]
        public TabWidget detailsMenuTabs;
        public Image detailsContactPortrait;
        public TextMeshProUGUI detailsContactName;
        public TextMeshProUGUI detailsContactAge;
        public TextMeshProUGUI detailsContactJob;
        public TextMeshProUGUI detailsContactCompany;
        public TextMeshProUGUI detailsContactCity;
        public TextMeshProUGUI detailsContactsCount;
        public TextMeshProUGUI detailsContactCommon;
        public GameObjectPool detailsMessagesEntriesPool;
        public GameObject detailsNoMessages;
        public ScrollRect detailsScrollRect;

        private List<CSVJobContact> contacts;

        private bool started = false;
        #endregion

        #region Setup
        void Start()
        {
            contacts = CSVImporter.Instance.ParseFile<CSVJobContact>("jobcontacts", l => new CSVJobContact(l));

            List<GenericCSVLine> CSVMessages = CSVImporter.Instance.ParseFile("jobmessages");
            foreach (GenericCSVLine l in CSVMessages)
            {
                // Rows with an empty contactId are skipped. Otherwise contactId must equal a
                // contact's invariant name, because the Find result is used directly.
                if (l["contactId"].asString() != string.Empty)
                {
                    contacts.Find(c => c.name.GetInvariantText() == l["contactId"].asString()).AddMessage(new CSVJobMessage(l));
                }
            }

            List<GenericCSVLine> CSVConnections = CSVImporter.Instance.ParseFile("jobconnections");
            foreach (GenericCSVLine l in CSVConnections)
            {
                string contactA = l["contactA"].asString();
                string contactB = l["contactB"].asString();
                // Each row is recorded on both contacts, so a row A,B adds B to A and A to B.
                contacts.Find(c => c.name.GetInvariantText() == contactA).AddConnection(contacts.Find(c => c.name.GetInvariantText() == contactB));
                contacts.Find(c => c.name.GetInvariantText() == contactB).AddConnection(contacts.Find(c => c.name.GetInvariantText() == contactA));
            }

            foreach (Sprite s in portraits)
            {
                // Sprites with no matching portrait filename are ignored.
                CSVJobContact entry = contacts.Find(c => c.GetPortraitFilename() == s.name);
                Debug.Log(s.name);
                if (entry != null)
                {
                    entry.portrait = s;
                }
            }

            detailsView.SetActive(false);

            // Points the main scroll view at the chosen tab's content, scrolls to the top and
            // closes any open details panel. "home" maps to tab 0 and every other name to tab 1.
            menuTabs.OnTabSelected += delegate (string tab) {
                if (tab == "home")
                {
                    mainScrollRect.content = menuTabs.tabs[0].target.GetComponent<RectTransform>();
                }
                else
                {
                    mainScrollRect.content = menuTabs.tabs[1].target.GetComponent<RectTransform>();
                }
                mainScrollRect.verticalNormalizedPosition = 1f;

                CloseDetails();
            };

            // Each details tab's scrollable content is its child named "Content"; "profile" maps
            // to tab 0 and anything else to tab 1.
            detailsMenuTabs.OnTabSelected += delegate (string tab) {
                if (tab == "profile")
                {
                    detailsScrollRect.content = detailsMenuTabs.tabs[0].target.transform.Find("Content").GetComponent<RectTransform>();
                }
                else
                {
                    detailsScrollRect.content = detailsMenuTabs.tabs[1].target.transform.Find("Content").GetComponent<RectTransform>();
                }
                detailsScrollRect.verticalNormalizedPosition = 1f;
            };

            LocalizationManager.Instance.RegisterApp(this);

            RefreshHome();
            RefreshContacts();

            started = true;
        }

        void RefreshHome()
        {

            if (CSVLaura == null)
            {
                CSVLaura = contacts.Find(c => c.name.GetInvariantText() == "Laura B.");
            }

            homePortrait.sprite = CSVLaura.portrait;
            homeName.text = CSVLaura.name.GetLocalizedText();
            homeJob.text = CSVLaura.job.GetLocalizedText();
            // TextMeshPro sprite tags put a tinted icon before the text.
            homeCity.text = "<sprite name=\"UI_jobCity\" color=\"#414451FF\"> " + CSVLaura.city.GetLocalizedText();
            homeCompany.text = "<sprite name=\"UI_jobCompany\" color=\"#414451FF\">  " + CSVLaura.company.GetLocalizedText();
            homeAge.text = CSVLaura.age.ToString() + " " + LocalizationManager.Instance.GetText("powerjob-profile-years-old");

            // Published through a static field on JobMessagesEntry; Start runs this before any
            // details panel can be filled.
            JobMessagesEntry.lauraPortrait = CSVLaura.portrait;
        }

        private void RefreshContacts()
        {
            contactsEntriesPool.UnspawnAll();

            foreach (CSVJobContact c in contacts)
            {
                // The home profile is left out of the contacts list.
                if (c.name.GetInvariantText() == "Laura B.")
                    continue;

                GameObject entryGo = contactsEntriesPool.Spawn();
                entryGo.GetComponent<JobContactsEntry>().Show(c);
                // Pooled buttons keep earlier listeners, so they are cleared before this contact
                // is bound.
                entryGo.GetComponent<Button>().onClick.RemoveAllListeners();
                entryGo.GetComponent<Button>().onClick.AddListener(() => {
                    OpenDetails(c);
                });
                entryGo.transform.SetAsLastSibling();
            }
            
            // Only this method clears the dirty flag, which is why OnResume runs both refreshes
            // together.
            isDirty = false;
        }
        #endregion

        #region Details
        public void OpenDetails(CSVJobContact contact)
        {
            // Gives the shared scrollbar and shortcut to the details view and removes the
            // scrollbar from the main view, so only one view drives it; CloseDetails reverses
            // this.
            sharedScrollShortcut.SetTargetScrollRect(detailsScrollRect);
            mainScrollRect.verticalScrollbar = null;
            detailsScrollRect.verticalScrollbar = sharedScrollbar;

            // Every opening starts on the first details tab.
            detailsMenuTabs.Select(0);

            detailsContactPortrait.sprite = contact.portrait;
            detailsContactName.text = contact.name.GetLocalizedText();
            detailsContactAge.text = contact.age + " " + LocalizationManager.Instance.GetText("powerjob-profile-years-old");
            detailsContactJob.text = contact.job.GetLocalizedText();
            detailsContactCompany.text = "<sprite name=\"UI_jobCompany\" color=\"#414451FF\">  " + contact.company.GetLocalizedText();
            detailsContactCity.text = "<sprite name=\"UI_jobCity\" color=\"#7A809CFF\"> " + contact.city.GetLocalizedText();
            detailsContactsCount.text = contact.contactsCount + " " + LocalizationManager.Instance.GetText("powerjob-contacts-connections");
            if (contact.connections.Count > 0)
            {
                string commonConnections = string.Empty;
                // Builds "A, B, C" with each name wrapped in nobr so it stays on one line;
                // Substring then drops the trailing ", " by cutting two characters.
                contact.connections.ForEach(c => commonConnections += "<nobr>" + c.name.GetLocalizedText() + "</nobr>, ");
                detailsContactCommon.text = LocalizationManager.Instance.GetText("powerjob-profile-common-connections") + " " + commonConnections.Substring(0, commonConnections.Length - 2);
                detailsContactCommon.gameObject.SetActive(true);
            }
            else
            {
                detailsContactCommon.gameObject.SetActive(false);
            }

            // Message rows are rebuilt per contact; with none, the placeholder shows instead.
            detailsMessagesEntriesPool.UnspawnAll();
            if (contact.messages.Count > 0)
            {
                foreach (CSVJobMessage m in contact.messages)
                {
                    GameObject entryGo = detailsMessagesEntriesPool.Spawn();
                    entryGo.GetComponent<JobMessagesEntry>().Show(contact, m);
                    entryGo.transform.SetAsLastSibling();
                }
                detailsNoMessages.gameObject.SetActive(false);
            }
            else
            {
                detailsNoMessages.gameObject.SetActive(true);
            }

            detailsScrollRect.verticalNormalizedPosition = 1f;

            detailsView.SetActive(true);
        }

        /// <summary>
        /// Reopens the panel with whatever contact was filled in last, without moving scrollbars.
        /// </summary>
        public void OpenDetails()
        {
            detailsView.SetActive(true);
        }

        public void CloseDetails()
        {
            sharedScrollShortcut.SetTargetScrollRect(mainScrollRect);
            mainScrollRect.verticalScrollbar = sharedScrollbar;
            detailsScrollRect.verticalScrollbar = null;

            detailsView.SetActive(false);
        }
        #endregion

        public override void OnResume()
        {
            if (!started)
                return;

            if (isDirty)
            {
                RefreshHome();
                RefreshContacts();
                // A dirty refresh also closes details, returning the shared scrollbar to the main
                // view.
                CloseDetails();
            }
        }

        public override bool Back()
        {
            // Uses activeInHierarchy, so a panel whose parent is inactive counts as closed.
            if (detailsView.activeInHierarchy) {
                CloseDetails();
                return true;
            }
            return false;
        }
    }
}
