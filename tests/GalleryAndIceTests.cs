/*
 * Covers the gallery, its full-screen viewer and the ICE emergency alert app. Each test starts the
 * phone, opens an app by its icon and checks labels, colours, saved achievements and toasts.
 * Thumbnail positions passed to Tap count from 1, in the order the thumbnails appear.
 */
using System.Collections.Generic;
using LostPhone;
using UnityEngine;
using Xunit;

namespace LostPhone.Tests
{
	public class GalleryAndIceTests : PhoneTest
	{
		[Fact]
		public void Gallery()
		{
			Start();
			Tap("GalleryIcon");
			Shows("SeparatorDate: 20 May 2017", "Thumbnail: [beach_thumb]", "Thumbnail: [cat_thumb]", "SeparatorDate: 2 Jun 2017", "Thumbnail: [party_thumb]");
			// The contract scan is absent from the gallery while it is not in the
			// DownloadedAttachments save.
			Hides("contract");
			Tap("Thumbnail", 2);
			Shows("PreviousPage: [beach]", "CurrentPage: [cat]", "NextPage: [party]", "Filename: IMG_0415.JPG", "DateTaken: 20 May 2017 18:05");
			Tap("BackButton");
			Hides("Filename");
			Assert.Equal("gallery", Current);
		}

		[Fact]
		public void GalleryWrapsAndSkipsHiddenPictures()
		{
			Start();
			Tap("GalleryIcon");
			// The third thumbnail is party, the last picture, so its next page wraps round to
			// beach.
			Tap("Thumbnail", 3);
			Shows("PreviousPage: [cat]", "CurrentPage: [party]", "NextPage: [beach]");
			Tap("NextPicture");
			Shows("CurrentPage: [beach]");
			Tap("PrevPicture");
			Shows("CurrentPage: [party]");
			// The swipe view is expected to settle back on page 1 after each swipe. So swiping to
			// page 2 moves forward, swiping to page 0 moves back, and swiping to page 1 changes
			// nothing.
			Player.Swipe("SwipeView", 2);
			Shows("CurrentPage: [beach]");
			Player.Swipe("SwipeView", 0);
			Shows("CurrentPage: [party]");
			Assert.Equal(1, Find<UnityEngine.UI.Extensions.HorizontalScrollSnap>("SwipeView").CurrentPage);
			Player.Swipe("SwipeView", 1);
			Shows("CurrentPage: [party]");
		}

		[Fact]
		public void DownloadedAttachmentsShowUnderTheirDownloadDay()
		{
			ES2.Save(new List<string> { "scan_contract.jpg" }, "save?tag=DownloadedAttachments");
			Start();
			Tap("GalleryIcon");
			// The downloaded scan is grouped under its own day, 6 Jun 2017, after the pictures
			// from 2 Jun.
			Shows("SeparatorDate: 2 Jun 2017", "Thumbnail: [party_thumb]", "SeparatorDate: 6 Jun 2017", "Thumbnail: [contract_thumb]");
			Tap("HomeButton");
			AttachmentManager.Instance.newContentAvailable = true;
			Tap("GalleryIcon");
			// Thumbnail 4 is the contract scan, after beach, cat and party.
			Player.Click("Thumbnail", 4);
			// By this point the log must hold exactly four pop sounds.
			Assert.Equal(1, Count("[sound] pop") - 3);
			Shows("Filename: scan_contract.jpg");
		}

		[Fact]
		public void IceAlert()
		{
			ES2.Save(true, "save?tag=WifiConnected");
			ES2.Save(true, "save?tag=LocationEnabled");
			Start();
			Tap("IceIcon");
			// With Wi-Fi and location both saved as on, sending unlocks ending 1 and the ICE_end
			// achievement and goes straight to the cutscene.
			Tap("SendButton");
			Assert.True(ES2.Exists("achievements?tag=ICE_end"));
			Assert.Equal(1, ES2.Load<int>("save?tag=EndingUnlocked"));
			Shows("Page1Message1: Laura?");
		}

		[Fact]
		public void IceIsRefusedWithoutNetworkThenWithoutLocation()
		{
			Start();
			Tap("IceIcon");
			Tap("SendButton");
			Shows("Toast: No network, the alert cannot be sent.");
			// Turning Wi-Fi on clears the first refusal, but location is still off, so the second
			// send fails too and no ending is saved.
			Tap("NetworkButton");
			Tap("WifiToggle");
			Open("IceIcon");
			Tap("SendButton");
			Shows("Toast: Location is off, the alert cannot be sent.");
			Assert.False(ES2.Exists("save?tag=EndingUnlocked"));
		}

		[Fact]
		public void IceInfoPopupAndHistory()
		{
			Start();
			Tap("IceIcon");
			Shows("AlertDate: 02-04-2017 - 23:41", "AlertDate: 28-05-2017 - 02:15");
			ICEEntry[] rows = App<ICEApp>("ice").historyPool.GetComponentsInChildren<ICEEntry>(false);
			// The history rows alternate colours, starting with white, then gray.
			Assert.Equal(new[] { Color.white, Color.gray }, new[] { rows[0].background.color, rows[1].background.color });
			Hides("InfoText");
			Tap("InfoButton");
			Shows("InfoText: The alert sends your position to your emergency contacts.");
			Tap("BackButton");
			Hides("InfoText");
			Assert.Equal("ice", Current);
		}
	}
}
