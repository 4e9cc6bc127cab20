/*
 * Drives the notes app by taps and checks the rendered screen: a checklist note whose ticked item
 * is still ticked after Start reloads the scene on the same save folder, an untitled note titled
 * by its time, and recovery notes that appear only after a cloud sync and lose their bold title
 * once read.
 */
using LostPhone;
using TMPro;
using UnityEngine;
using Xunit;

namespace LostPhone.Tests
{
	public class NotesTests : PhoneTest
	{
		[Fact]
		public void Notes()
		{
			Start();
			Tap("NotesIcon");
			Shows("NoteTitle: 5 Jun 2017 - Ideas", "NotePreview: Call Ben back, he sounded worried.", "ChecklistIcon: [icon_note_checklist]", "NoteTitle: 4 Jun 2017 - Shopping", "NotePreview: -Bread\n-Milk");
			// The second entry is the shopping checklist listed above.
			Tap("NoteEntry", 2);
			Shows("DetailsTitle: Shopping", "DetailsDate: 4 Jun 2017 - 11:20");
			Shows("Unchecked: [ ]", "ItemText: Bread", "Unchecked: [ ]", "ItemText: Milk");
			Tap("ChecklistItem", 2);
			Shows("Checked: [x]", "ItemText: Milk");
			Tap("BackButton");
			Hides("DetailsTitle");
			// Reloading keeps the save folder, so the tick must have been saved.
			Start();
			Tap("NotesIcon");
			Tap("NoteEntry", 2);
			Shows("Unchecked: [ ]", "ItemText: Bread", "Checked: [x]", "ItemText: Milk");
		}

		[Fact]
		public void UntitledNoteShowsItsTimeAsTitle()
		{
			Start();
			Tap("NotesIcon");
			Shows("NoteTitle: 3 Jun 2017 - 08:15");
			Tap("NoteEntry", 3);
			Shows("DetailsTitle: 08:15", "DetailsDate: 3 Jun 2017", "DetailsContent: Meeting at the station");
			Hides("ItemText");
		}

		[Fact]
		public void SyncedRecoveryNotesAreBoldUntilAllAreRead()
		{
			ES2.Save(true, "save?tag=MessagesRecoveryEnabled");
			Start();
			Tap("NotesIcon");
			Hides("Backup");
			Open("SettingsIcon");
			Tap("SyncButton");
			Assert.True(ES2.Exists("achievements?tag=cloud_restore"));
			Open("NotesIcon");
			Shows("RecoveryMarker: [icon_cloud]", "NoteTitle: 5 Jun 2017 - Backup");
			// Kept so its title style can be checked after leaving the details view.
			NotesEntry backup = App<NotesApp>("notes").entriesPool.GetComponentsInChildren<NotesEntry>(false)[0];
			Assert.Equal(FontStyles.Bold, backup.titleText.fontStyle);
			Tap("NoteEntry", 1);
			Tap("BackButton");
			Assert.Equal(FontStyles.Normal, backup.titleText.fontStyle);
			// Only one recovery note has been read so far, so the read flag is still unset.
			Assert.False(ES2.Exists("save?tag=NotesRecoveryRead"));
			Tap("NoteEntry", 5);
			Shows("DetailsRecoveryMarker: [icon_cloud]", "DetailsTitle: Codes");
			Assert.True(ES2.Exists("save?tag=NotesRecoveryRead"));
		}
	}
}
