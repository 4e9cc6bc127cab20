/*
 * Covers the job login quiz and the job network app. The login asks for the names of the contacts
 * whose portraits it shows. Answer works out which contacts are on screen and picks a name for
 * each, and the tests then check unlocking, refusals, offline mode, and the unlocked app's tabs,
 * texts and scroll shortcut.
 */
using System.Collections.Generic;
using System.Linq;
using LostPhone;
using UnityEngine;
using Xunit;

namespace LostPhone.Tests
{
	public class JobTests : PhoneTest
	{
		/// <summary>
		/// Answers every question shown, each rightly or each with the next name in the list.
		/// </summary>
		private static List<CSVJobContact> Answer(bool right)
		{
			// Each visible JobLoginEntry is matched to the contact with the same portrait sprite.
			// That contact's 0-based place in login.contacts picks the option, and Tap counts from
			// 1, hence the +1. A wrong answer takes the next contact, wrapping round: with 5
			// contacts, index 4 gives (4 + 1) % 5 = 0, which is option 1.
			JobLoginApp login = App<JobLoginApp>("joblogin");
			// The list keeps the on-screen order, which the loop relies on when it taps
			// AnswerButton i + 1 for the i-th contact.
			List<CSVJobContact> shown = login.entriesPool.GetComponentsInChildren<JobLoginEntry>(false)
				.Select(e => login.contacts.Find(c => c.portrait == e.portrait.sprite)).ToList();
			for (int i = 0; i < shown.Count; i++)
			{
				int index = login.contacts.IndexOf(shown[i]);
				Tap("AnswerButton", i + 1);
				Tap("ListOption", (right ? index : (index + 1) % login.contacts.Count) + 1);
			}
			return shown;
		}

		[Fact]
		public void JobLoginQuiz()
		{
			ES2.Save(true, "save?tag=WifiConnected");
			Start();
			Tap("JobIcon");
			// Three questions are expected. Right answers move to the job app, save
			// JobLoginUnlocked and the job_connect achievement, and point the home icon at job, so
			// the icon skips the login from then on.
			Assert.Equal(3, Answer(true).Count);
			Tap("SubmitButton");
			Assert.Equal("job", Current);
			Assert.True(ES2.Load<bool>("save?tag=JobLoginUnlocked"));
			Assert.True(ES2.Exists("achievements?tag=job_connect"));
			Open("JobIcon");
			Assert.Equal("job", Current);
			Assert.Equal("job", App<JobLoginApp>("joblogin").homeIcon.appName);
		}

		[Fact]
		public void JobLoginRefusesEmptyAndWrongAnswers()
		{
			ES2.Save(true, "save?tag=WifiConnected");
			Start();
			Tap("JobIcon");
			Hides("LoginWarning");
			// Submitting with nothing answered gives a toast and no check of the answers.
			Tap("SubmitButton");
			Shows("Toast: Answer every question first.");
			List<CSVJobContact> first = Answer(false);
			Tap("SubmitButton");
			Assert.Equal(1, Count("[sound] error"));
			Shows("LoginWarning: Wrong answers, try again");
			Assert.Equal("joblogin", Current);
			// After a wrong submit, the quiz is expected to show a new set: the first login
			// contact not asked before must now have its portrait on screen.
			List<CSVJobContact> second = App<JobLoginApp>("joblogin").contacts.FindAll(c => c.showAtLogin && !first.Contains(c));
			Assert.Contains(second[0].portrait.name, Player.Screen());
			Assert.False(ES2.Exists("save?tag=JobLoginUnlocked"));
		}

		[Fact]
		public void JobLoginIsOfflineWithoutNetworkAndSkippedOnceUnlocked()
		{
			Start();
			Tap("JobIcon");
			// Without a saved Wi-Fi connection, the login shows offline and offers no submit
			// button.
			Shows("LoginOffline: No connection");
			Hides("SubmitButton");
			// Once JobLoginUnlocked is saved and the phone restarts, the icon opens job directly,
			// and Back goes home rather than to the login.
			ES2.Save(true, "save?tag=JobLoginUnlocked");
			Start();
			Tap("JobIcon");
			Assert.Equal("job", Current);
			Tap("BackButton");
			Assert.Equal("home", Current);
		}

		[Fact]
		public void JobNetwork()
		{
			ES2.Save(true, "save?tag=JobLoginUnlocked");
			Start();
			Tap("JobIcon");
			Shows("HomePortrait: [job_laura]", "HomeName: Laura B.", "HomeJob: Architect");
			Tap("ContactsTabButton");
			// Laura B., shown on the home tab, is not listed among the contacts.
			Hides("ContactName: Laura B.");
			Shows("ContactName: Marc D.", "MessagesCount: 2 messages", "ConnectionsCount: 87 connections");
			Tap("ContactEntry", 1);
			Shows("DetailsName: Marc D.", "DetailsAge: 34 years old", "DetailsJob: Engineer");
			Shows("DetailsConnections: 87 connections", "DetailsCommon: Common connections: <nobr>Sophie L.</nobr>");
			Tap("MessagesTabButton");
			Shows("MessagePortrait: [job_marc]", "MessageText: Are you coming on Friday?", "MessageDate: 30-05-2017 · 18:20");
			Shows("MessagePortrait: [job_laura]", "MessageText: Yes, see you there.");
			Tap("BackButton");
			Hides("DetailsName");
			Assert.Equal("job", Current);
		}

		[Fact]
		public void JobDetailsShowWhatAContactHasAndCloseWithTabs()
		{
			ES2.Save(true, "save?tag=JobLoginUnlocked");
			Start();
			Tap("JobIcon");
			Tap("ContactsTabButton");
			Tap("ContactEntry", 3);
			Shows("DetailsName: Julien R.");
			// The third contact has no common-connections line but does show a company line with
			// its inline sprite.
			Hides("DetailsCommon");
			Shows("DetailsCompany: <sprite name=\"UI_jobCompany\" color=\"#414451FF\">  Roux, Blanc & Co");
			Tap("MessagesTabButton");
			Shows("NoMessages: No messages");
			Tap("HomeTabButton");
			Hides("DetailsName");
			Shows("HomeName: Laura B.");
		}

		[Fact]
		public void JobTextsFollowTheLanguage()
		{
			ES2.Save(true, "save?tag=JobLoginUnlocked");
			Start();
			Tap("JobIcon");
			Tap("ContactsTabButton");
			Tap("ContactEntry", 2);
			Open("SettingsIcon");
			// Switching to French in settings and then resuming job from recent apps closes the
			// open details and redraws the list and home texts in French.
			Tap("FrenchButton");
			Tap("TasksButton");
			Tap("ResumeTask", 1);
			Assert.Equal("job", Current);
			Hides("DetailsName");
			Shows("ContactName: Sophie L.", "MessagesCount: 1 messages", "ConnectionsCount: 154 relations");
			Assert.Equal("Architecte", App<JobApp>("job").homeJob.text);
		}

		[Fact]
		public void ScrollShortcutShowsWhileScrollingAndGoesToTheEnd()
		{
			ES2.Save(true, "save?tag=JobLoginUnlocked");
			Start();
			Tap("JobIcon");
			Hides("Arrow");
			// Dragging to 0.6 and then to 0.4 scrolls downward, and half a second later the arrow
			// shortcut is showing.
			Player.Drag("MainScroll", 0.6f);
			Player.Drag("MainScroll", 0.4f);
			Player.Wait(0.5f);
			Shows("Arrow: [arrow]");
			// The shortcut jumps to the bottom, normalized position 0, with a pagedown sound. A
			// second later the arrow hides, and a further tap plays no pageup.
			Tap("ScrollShortcut");
			Assert.Equal(1, Count("[sound] pagedown"));
			Assert.Equal(0f, App<JobApp>("job").mainScrollRect.verticalNormalizedPosition);
			Player.Wait(1f);
			Hides("Arrow");
			Tap("ScrollShortcut");
			Assert.Equal(0, Count("[sound] pageup"));
		}
	}
}
