/*
 * Shows a list of notes built from the notes CSV and a details view for one note, with checklist
 * ticks and the recovery state saved through ES2. InitData groups CSV rows into notes, restores
 * checklist state and sorts by date; RefreshList rebuilds the pooled list rows; OpenNote and
 * CloseNote swap which view the shared scroll rect drives. Notes marked recovery stay hidden until
 * Sync enables them, and the inherited isDirty flag makes CloseNote rebuild the list after a note
 * is read or a sync happens.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LostPhone
{
    public class NotesApp : SyncableApp
    {
        public ScrollRect scrollRect;

        [Header("Views")]
        public GameObject listView;
        public GameObject detailsView;

        [Header("List components")]
        public GameObjectPool entriesPool;

        [Header("Details components")]
        public TextMeshProUGUI detailsTitleText;
        public TextMeshProUGUI detailsDateText;
        public TextMeshProUGUI detailsContentText;
        public GameObjectPool detailsChecklistPool;
        public GameObject detailsRecoveryMarker;
        /// <summary>
        /// True while the details view is shown; Back uses it to close the note and report the back
        /// press as handled.
        /// </summary>
        private bool detailsOpen;

        private List<CSVNote> notes = new List<CSVNote>();
        /// <summary>
        /// Once true, recovery notes are listed and GetSyncableElementsCount reports nothing left
        /// to sync.
        /// </summary>
        private bool recoveryEnabled;
        /// <summary>
        /// Set at the end of InitData so the count methods, which may run before Start, parse the
        /// CSV only once.
        /// </summary>
        private bool inited;

        void Start()
        {
            // Data may already be loaded by a count method called earlier, in which case the CSV
            // isn't parsed again.
            if (notes.Count == 0)
            {
                InitData();
            }

            LocalizationManager.Instance.RegisterApp(this);
            CloseNote();
            RefreshList();
        }

        private void InitData()
        {
            var data = CSVImporter.Instance.ParseFile("notes");
            foreach (var line in data)
            {
                // Rows whose titleFr value matches an existing note's invariant title become extra
                // elements of that note, e.g. three rows with one title make one note with three
                // elements.
                var note = notes.Find(n => n.title.GetInvariantText() == line["titleFr"].asString());
                if (note == null)
                {
                    note = new CSVNote(line);
                    notes.Add(note);
                }
                else
                {
                    note.AddElement(line);
                }
            }

            // load checklist but for first list only
            var checklistNote = notes.Find((n) => n.checklistElements.Count > 1);
            // Saved ticks are copied back by position onto the first note with more than one
            // element, the same note ToggleChecklistElement saves.
            if (ES2.Exists("save?tag=NotesChecklist"))
            {
                var elements = ES2.LoadList<CSVNoteChecklistElement>("save?tag=NotesChecklist");
                for (int i = 0; i < checklistNote.checklistElements.Count; i++)
                {
                    checklistNote.checklistElements[i]._checked = elements[i]._checked;
                }
            }

            // Sorted after grouping and restoring, so the list shows the newest note first.
            notes.Sort(CSVNote.SortByDateDescending);

            if (ES2.Exists("save?tag=NotesRecoveryEnabled"))
            {
                recoveryEnabled = ES2.Load<bool>("save?tag=NotesRecoveryEnabled");
            }
            else
            {
                recoveryEnabled = false;
            }
            inited = true;
        }

        private void RefreshList()
        {
            entriesPool.UnspawnAll();
            // Once CountUnreadRecoveryNotes has saved NotesRecoveryRead, every row renders as read
            // regardless of each note's own read flag.
            bool recoverReadOverride = false;
            if (ES2.Exists("save?tag=NotesRecoveryRead"))
            {
                recoverReadOverride = true;
            }
            // Counts only displayed rows, so the index passed to Show stays consecutive when
            // recovery notes are skipped.
            int i = 0;
            foreach (CSVNote note in notes)
            {
                // ignore recovery data
                if (!recoveryEnabled && note.recovery)
                {
                    continue;
                }
                var instance = entriesPool.Spawn();
                instance.GetComponent<NotesEntry>().Show(i, note, recoverReadOverride);
                instance.GetComponent<Button>().onClick.RemoveAllListeners();
                instance.GetComponent<Button>().onClick.AddListener(() =>
                {
                    SoundManager.Instance.PlaySFX("pop");
                    OpenNote(note);
                });
                instance.transform.SetAsLastSibling();
                i++;
            }
            // Clears the flag that CloseNote and OnResume check.
            isDirty = false;
        }

        private void OpenNote(CSVNote note)
        {
            // Points the shared scroll rect at the details content and resets it to the top, which
            // is 1 in normalized vertical position.
            scrollRect.content = (RectTransform)detailsView.transform;
            scrollRect.verticalNormalizedPosition = 1;

            detailsOpen = true;
            listView.SetActive(false);
            detailsView.SetActive(true);

            // A note with an empty invariant title shows its time as the title and the date below;
            // otherwise the title, then date and time.
            if (note.title.GetInvariantText() != string.Empty)
            {
                this.detailsTitleText.text = note.title.GetLocalizedText();
                this.detailsDateText.text = LocalizedDateFormat.GetShortTextDate(note.dateTime) + " - " + LocalizedDateFormat.GetTime(note.dateTime);
            }
            else
            {
                this.detailsTitleText.text = LocalizedDateFormat.GetTime(note.dateTime);
                this.detailsDateText.text = LocalizedDateFormat.GetShortTextDate(note.dateTime);
            }

            // Opening an unread recovery note marks it read, updates notifications and flags the
            // list for a rebuild so its row loses the bold style.
            if (note.recovery && !note.read)
            {
                note.read = true;
                NotificationManager.Instance.UpdateReadRecoveryEntries();
                isDirty = true;
            }

            detailsRecoveryMarker.SetActive(note.recovery);
            detailsChecklistPool.UnspawnAll();

            // either checklist or simple content
            if (note.isList)
            {
                for (int i = 0; i < note.checklistElements.Count; i++)
                {
                    var element = note.checklistElements[i];
                    var instance = detailsChecklistPool.Spawn();
                    var entryComponent = instance.GetComponent<NotesChecklistEntry>();
                    entryComponent.Show(element);
                    // Copied per loop pass so each handler keeps its own element index.
                    var elementIndex = i;
                    instance.GetComponent<Button>().onClick.RemoveAllListeners();
                    instance.GetComponent<Button>().onClick.AddListener(() => ToggleChecklistElement(note, elementIndex, entryComponent));
                    instance.transform.SetAsLastSibling();
                }
                detailsContentText.gameObject.SetActive(false);
            }
            else
            {
                // Non-list notes show only the first element's text.
                this.detailsContentText.text = note.checklistElements[0].text.GetLocalizedText();
                detailsContentText.gameObject.SetActive(true);
            }
        }

        private void ToggleChecklistElement(CSVNote note, int index, NotesChecklistEntry entry)
        {
            SoundManager.Instance.PlaySFX("pop");
            // Finds the stored note by identity of its title object and flips that element, then
            // flips the row's checkboxes so data and view stay in step.
            notes.Find(n => object.ReferenceEquals(n.title, note.title)).checklistElements[index].ToggleCheck();
            entry.ToggleCheck();
            var checklistNote = notes.Find((n) => n.checklistElements.Count > 1);
            // Saves the full element list of the first multi-element note, the one InitData
            // restores, whichever note was toggled.
            ES2.Save(checklistNote.checklistElements, "save?tag=NotesChecklist");
        }

        private void CloseNote()
        {
            scrollRect.content = (RectTransform)listView.transform;
            detailsOpen = false;
            // Rebuilds the list only when a read or sync changed what it shows.
            if (isDirty)
            {
                RefreshList();
            }
            listView.SetActive(true);
            detailsView.SetActive(false);
        }

        public override bool Back()
        {
            if (detailsOpen)
            {
                CloseNote();
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void OnResume()
        {
            // When something changed while away, returns to a rebuilt list even if a note was
            // open.
            if (isDirty)
            {
                CloseNote();
            }
        }
        public override int GetSyncableElementsCount()
        {
            if (!inited)
            {
                InitData();
            }

            // After a sync nothing is left to recover, so the count is 0; before it, every
            // recovery note counts, read or not.
            if (recoveryEnabled)
            {
                return 0;
            }

            return notes.FindAll(n => n.recovery).Count;
        }

        public override void Sync()
        {
            recoveryEnabled = true;
            ES2.Save(true, "save?tag=NotesRecoveryEnabled");
            // The achievement unlocks only when the messages recovery flag is also saved.
            if (ES2.Exists("save?tag=MessagesRecoveryEnabled"))
            {
                AchievementManager.Instance.Unlock("cloud_restore");
            }
            isDirty = true;
        }

        public int CountUnreadRecoveryNotes()
        {
            if (!inited)
            {
                InitData();
            }
            var count = notes.FindAll(n => n.recovery && !n.read).Count;
            if (count == 0)
            {
                // Saving this flag when none remain unread makes RefreshList show every row as
                // read from then on.
                ES2.Save(true, "save?tag=NotesRecoveryRead");
            }
            return count;
        }
    }
}
