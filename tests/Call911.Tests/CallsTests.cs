/*
 * Runs a shift with the call gap pinned, drives the game clock through EngineHost and answers or
 * hangs up calls by clicking the report window. The checks then read the report list, the ringing
 * conversation and the scenario's conversation pool. The last test fills the pool from
 * conversation specs and draws from it. Order matters within each test: call times must be set
 * before the duty starts, and each RunFor advances the clock that the asserts depend on.
 */
using System.Collections.Generic;
using System.Threading;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Report;
using LocalizationEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Call911.Tests
{
	/// <summary>Job G4: the shift's calls, answered in the report window, become reports on the map; hung up before the
	/// address, they had no reaction.</summary>
	public class CallsTests : GameTest
	{
		/// <summary>
		/// Gives the level's conversation pool, so a test can compare the ringing call with the
		/// pool's entries by index.
		/// </summary>
		static ScenarioConversations StartCalls() => StartGame(1f).levelData.scenarioConversations;

		[Fact]
		public void ACallOfTheShiftIsAnsweredAndItsReportGoesOnTheMap()
		{
			ScenarioConversations calls = StartCalls();
			// With both bounds at 2 the gap between calls is fixed, so after RunFor(2f) the first
			// call, conversations[0], is ringing.
			GameManager.instance.levelData.callTimesMin = GameManager.instance.levelData.callTimesMax = 2f;
			EngineHost.Click(Find(Duty + "TopPanel/StartDutyButton"));
			EngineHost.RunFor(2f);

			Conversation call = calls.conversations[0];
			Assert.True(GameManager.instance.isRollingConversation());
			Click(Duty + "NewCallButton");
			Transform options = Find(Duty + "ReportWindow/TalkDetailsPanel/Options").transform;
			// The talk panel offers two answers at this point, and the header still reads
			// "locating" because no address is known yet.
			Assert.Equal(2, options.childCount);
			Assert.Equal(LEManager.Get("ReportPanel.Title.Locating"), Find(Duty + "ReportWindow/AddressPanel/Header").GetComponent<Text>().text);
			// The first answer reveals the address: the call's report joins reportList and its
			// address appears, upper-cased, in the Street text.
			Click(options.GetChild(0));

			ReportBase report = Assert.Single(GameManager.instance.reportList);
			Assert.Same(call.reportInstance, report.reportInstance);
			Assert.Contains(report.reportInstance.address.ToUpper(), Find(Duty + "ReportWindow/AddressPanel/Street").GetComponent<Text>().text);
			// The second answer ends the talk: the options are cleared and the call stops rolling.
			Click(options.GetChild(0));
			Assert.Equal(0, options.childCount);
			Assert.False(GameManager.instance.isRollingConversation());

			// 2.5 s covers the fixed 2 s gap, so the pool's next entry is ringing by then.
			EngineHost.RunFor(2.5f);
			Assert.Same(calls.conversations[1], GameManager.instance.newCallButton.conversation);
		}

		[Fact]
		public void ACallHungUpBeforeTheAddressIsNoReactionAndOneRingingAtTheShiftsEndGoes()
		{
			ScenarioConversations calls = StartCalls();
			GameManager game = GameManager.instance;
			game.levelData.callTimesMin = game.levelData.callTimesMax = 2f;
			// A 5 s shift: the first call rings at 2 s, the second by 4.5 s, and after the further
			// 1 s (5.5 s in all) the shift is over.
			PreferencesEdit.instance.dutyTimeDef = 5f;
			EngineHost.Click(Find(Duty + "TopPanel/StartDutyButton"));
			EngineHost.RunFor(2f);
			Click(Duty + "NewCallButton");
			// Closing the window before any answer means no address was reached, so the call
			// resolves as NOREACTION and leaves no report.
			Click(Duty + "ReportWindow/Close");
			Assert.Equal(ReportInstance.ResolveType.NOREACTION, calls.conversations[0].reportInstance.wayResolved);
			Assert.Empty(game.reportList);

			EngineHost.RunFor(2.5f);
			Conversation ringing = game.newCallButton.conversation;
			Assert.Same(calls.conversations[1], ringing);
			EngineHost.RunFor(1f);
			Assert.True(game.dutySummary.activeSelf);
			Assert.Null(GameObject.Find(Duty + "NewCallButton"));
			Assert.False(ringing.rolling);
			Assert.Equal(ReportInstance.ResolveType.NOREACTION, ringing.reportInstance.wayResolved);

			// A new shift brings the call button back with a different conversation, so the call
			// that was dropped at the shift's end isn't carried over.
			EngineHost.Click(Find(Duty + "TopPanel/StartDutyButton"));
			EngineHost.RunFor(2f);
			Assert.NotNull(GameObject.Find(Duty + "NewCallButton"));
			Assert.NotSame(ringing, game.newCallButton.conversation);
		}

		[Fact]
		public void SpecifiedCallsTakeTheirPlaceOnTheirDutyDayAndAOnceOnlyCallComesOnce()
		{
			ScenarioConversations calls = StartCalls();
			// Duty day 1: of the specs below, "89" and "steve" are for this day, and "ch4" (day 0)
			// must stay out.
			GameManager.instance.levelData.globalStatistics.dutiesDone = 1;
			calls.conversationsSpec.Add(new ConversationSpec("89", 1, 0, new List<string> { "q2" }));
			calls.conversationsSpec.Add(new ConversationSpec("steve", 1, 12));
			calls.conversationsSpec.Add(new ConversationSpec("ch4", 0, 1));
			// Drains the loading enumerator on this thread, so the list is complete before the
			// asserts.
			for (var loading = calls.loadConversationsList(); loading.MoveNext();) ;

			// 13 entries, with "steve" at index 12 as its spec places it and no id repeated.
			Assert.Equal(13, calls.conversations.Count);
			Assert.Equal("steve", calls.conversations[12].id);
			Assert.DoesNotContain(calls.conversations, c => c.id == "ch4");
			Assert.Equal(13, new HashSet<string>(calls.conversations.ConvertAll(c => c.id)).Count);
			Conversation first = calls.getConversation();
			Assert.Equal("89", first.id);
			// The spec's "q2" element comes marked as clicked on the conversation it produces.
			Assert.True(first.getElementByID("q2").wasClicked);
			Assert.Same(calls.conversations[1], calls.getConversation());

			// past the list, a once-only call comes once
			calls.generableOnce.Add("89");
			// Moves the draw past the last listed call, so the following getConversation calls
			// come from the pool beyond the list.
			calls.lastCallIDx = calls.conversations.Count - 1;

			List<string> ids = new List<string>();
			for (int i = 0; i < 200; i++)
				ids.Add(calls.getConversation().id);

			// In 200 draws "89" appears exactly once, and it is taken out of generableOnce when
			// drawn.
			Assert.Single(ids, "89");
			Assert.Empty(calls.generableOnce);

			// more gaps than the pool has calls: some calls repeat and the loading ends
			calls.conversationsSpec.Add(new ConversationSpec("ch4", 1, 40));
			// Placing "ch4" at 40 needs 41 entries, more than distinct calls exist. The loading
			// runs on a background thread joined with a 30 s limit, so a loading that never ends
			// fails the assert instead of blocking the run.
			Thread load = new Thread(() => { for (var loading = calls.loadConversationsList(); loading.MoveNext();) ; }) { IsBackground = true };
			load.Start();
			Assert.True(load.Join(30000));
			Assert.Equal(41, calls.conversations.Count);
		}
	}
}
