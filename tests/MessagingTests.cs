/*
 * Checks the messenger list and conversations, and the SMS thread opened from a notification or
 * from an OpenMessagesIntent. This includes the effect of a language change, alternating row
 * colours, and the side, time and colour of each bubble.
 */
using System;
using LostPhone;
using TMPro;
using UnityEngine;
using Xunit;

namespace LostPhone.Tests
{
	public class MessagingTests : PhoneTest
	{
		[Fact]
		public void Messenger()
		{
			Start();
			Tap("MessengerIcon");
			Shows("EntryPortrait: [messenger_ben]", "EntryName: Ben", "EntryMessage: Ben: Answer me please.", "EntryDate: 6 Jun 2017");
			Shows("EntryName: Claire", "EntryMessage: Me: Sure, Thursday?");
			// The second entry is Claire's, and opening her conversation hides the list.
			Tap("MessengerEntry", 2);
			Shows("ConversationTitle: Claire", "MessengerLine: Claire: Coffee this week?", "MessengerLine: Me: Sure, Thursday?");
			Hides("EntryName");
			Tap("BackButton");
			Hides("ConversationTitle");
			Shows("EntryName: Nina");
			Assert.Equal("messenger", Current);
		}

		[Fact]
		public void MessengerRowsFollowTheLanguage()
		{
			Start();
			Tap("MessengerIcon");
			Tap("MessengerEntry", 2);
			Open("SettingsIcon");
			Tap("FrenchButton");
			Open("MessengerIcon");
			// Back in the messenger after the switch to French, the rows show their messages and
			// dates in French.
			Shows("EntryMessage: Moi: Bien sûr, jeudi ?", "EntryDate: 2 juin 2017");
		}

		[Fact]
		public void MessengerRowsAlternateColours()
		{
			Start();
			Tap("MessengerIcon");
			MessengerListEntry[] rows = App<MessengerApp>("messenger").contactsPool.GetComponentsInChildren<MessengerListEntry>(false);
			// Row colours alternate even, odd, even, starting from the first row.
			Assert.Equal(rows[0].evenColor, rows[0].backgroundImage.color);
			Assert.Equal(rows[0].oddColor, rows[1].backgroundImage.color);
			Assert.Equal(rows[0].evenColor, rows[2].backgroundImage.color);
		}

		[Fact]
		public void Messages()
		{
			Start(splash: true);
			Tap("StartButton");
			// Three seconds after starting, the notification is tapped, which opens Ben's thread
			// in messagesfull.
			Player.Wait(3f);
			Tap("NotificationPopup");
			Assert.Equal("messagesfull", Current);
			Shows("MessagesTitle: Ben", "SenderPortrait: [portrait_ben]", "SenderName: Ben", "MessageText: Laura, where are you?");
			Hides("Alice");
		}

		[Fact]
		public void MessageBubblesShowSenderTimeAndSide()
		{
			Start();
			// Executing the intent directly opens Ben's thread, and half a second later three
			// bubbles are expected.
			new OpenMessagesIntent("Ben").Execute();
			Player.Wait(0.5f);
			EndingMessageEntry[] bubbles = App<MessagesApp>("messagesfull").messagesPool.GetComponentsInChildren<EndingMessageEntry>(false);
			Assert.Equal(3, bubbles.Length);
			// The first bubble's time is the phone clock minus 30 minutes, in the slash-date,
			// dash-time format.
			Assert.Equal(LocalizedDateFormat.GetSlashesDateDashTime(FakeOS.Instance.GetCurrentDate().AddMinutes(-30)), bubbles[0].dateTime.text);
			Assert.True(bubbles[0].name.gameObject.activeSelf && bubbles[0].portrait.gameObject.activeSelf);
			Assert.Equal(TextAnchor.UpperLeft, bubbles[0].layoutGroupForAlignment.childAlignment);
			// The third bubble is a sent one: it has no name or portrait, is right-aligned and
			// uses the sent colour.
			Assert.False(bubbles[2].name.gameObject.activeSelf || bubbles[2].portrait.gameObject.activeSelf);
			Assert.Equal(TextAnchor.UpperRight, bubbles[2].layoutGroupForAlignment.childAlignment);
			Assert.Equal(TextAlignmentOptions.TopRight, bubbles[2].dateTime.alignment);
			Assert.Equal(bubbles[2].sentColor, bubbles[2].background.color);
		}
	}
}
