/*
 * Checks the duty screen's HUD during a shift whose game speed is zero. The tests cover the time
 * control panel, zoom limits, and the reports and units tabs: their row numbering, slide height
 * and the rule that only one is open at a time. Click here hides GameTest's version and waits 0.3
 * seconds after each click so that a tab's slide can finish. Tab, Y and Rows read a tab's
 * controller, its anchored height and its rows as "number id" strings.
 */
using System.Linq;
using Call911.Managers;
using Call911.Report;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Call911.Tests
{
	/// <summary>Job G11: the duty screen's HUD (tabs, time controls, zoom).</summary>
	public class HudTests : GameTest
	{
		/// <summary>A shift on hold: no report comes or goes by itself.</summary>
		static GameManager StartDuty()
		{
			GameManager game = StartDuty(1000f);
			game.setGameSpeed(0f);
			return game;
		}

		/// <summary>Clicks, then lets a tab's slide end.</summary>
		static new void Click(string path) { EngineHost.Click(Find(path)); EngineHost.RunFor(0.3f); }
		static TabScrollController Tab(string name) => Find(Duty + name).GetComponent<TabScrollController>();
		static float Y(TabScrollController tab) => tab.GetComponent<RectTransform>().anchoredPosition.y;
		/// <summary>
		/// Each row reads as its number, a space and its report's type id, such as "1 rep_fight".
		/// </summary>
		static string[] Rows(TabScrollController tab) => tab.container.Cast<Transform>().Select(t => t.GetComponent<ReportPanel>().reportNo.text + " " + t.GetComponent<ReportPanel>().related.reportInstance.ofType.id).ToArray();

		[Fact]
		public void TimeControlsSetTheGameSpeedAndZoomStaysWithinItsLimits()
		{
			GameManager game = StartDuty();
			Click(Duty + "TimeControlPanel");
			Assert.Equal("Time Control Pannel Down", Find(Duty + "TimeControlPanel").GetComponent<Animator>().currentState);
			Click(Duty + "TimeControlPanel/Fast");
			// Fast makes the game delta twice the frame's deltaTime.
			Assert.Equal(2 * Time.deltaTime, game.getGameTimeDelta());

			for (int i = 0; i < 8; i++)
				Click(Duty + "Zoom/ZoomIncrease");
			// Eight increases stop at an orthographic size of 80, at level 1.
			Assert.Equal(80f, Camera.main.orthographicSize);
			Assert.Equal("Zoom= 1", Find(Duty + "Zoom/Level").GetComponent<Text>().text);
			for (int i = 0; i < 14; i++)
				Click(Duty + "Zoom/ZoomDecrease");
			// Fourteen decreases stop at 20, at level 0.
			Assert.Equal(20f, Camera.main.orthographicSize);
			Assert.Equal("Zoom= 0", Find(Duty + "Zoom/Level").GetComponent<Text>().text);
		}

		[Fact]
		public void TheReportsTabListsTheShiftsReportsSlidesOpenByThemRenumbersAfterARemovalStaysShutEmptyAndClosesForTheUnitsTab()
		{
			GameManager game = StartDuty();
			ReportBase[] added = new[] { "rep_fight", "rep_pickpocket", "rep_fight" }.Select(game.addReportByID).ToArray();
			TabScrollController reports = Tab("ReportsTab");
			Assert.Equal(new[] { "1 rep_fight", "2 rep_pickpocket", "3 rep_fight" }, Rows(reports));
			Click(Duty + "ReportsTab/Header/Button");
			Assert.False(reports.hidden || reports.scrollbar.activeSelf);
			// An open tab's height is −600 + rows × 80 + 50. With three rows that is −310, and
			// with two rows it is −390.
			Assert.Equal(-600 + 3 * 80 + 50, Y(reports));

			game.DestroyReportBase(added[1]);
			EngineHost.Frame();
			Assert.Equal(new[] { "1 rep_fight", "2 rep_fight" }, Rows(reports));
			Assert.Equal(-600 + 2 * 80 + 50, Y(reports));

			game.DestroyReportBase(added[0]);
			game.DestroyReportBase(added[2]);
			EngineHost.RunFor(0.3f);
			Assert.Empty(Rows(reports));
			// With no rows left the tab slides shut to −600. Its header stays clickable, but a
			// click does not open it.
			Assert.True(reports.hidden);
			Assert.Equal(-600, Y(reports));
			Assert.True(reports.clicker.interactable);
			Click(Duty + "ReportsTab/Header/Button");
			Assert.True(reports.hidden);
			Assert.Equal(-600, Y(reports));

			// opening one tab closes the other
			TabScrollController units = Tab("UnitsTab");

			game.addReportByID("rep_fight");
			// Opening the units tab closes the reports tab, which goes back to −600.
			Click(Duty + "ReportsTab/Header/Button");
			Click(Duty + "UnitsTab/Header/Button");
			Assert.False(units.hidden);
			Assert.True(reports.hidden);
			Assert.Equal(-600, Y(reports));
			Assert.False(reports.unitsTab.activeSelf);

			Click(Duty + "UnitsTab/Header/Button");
			Assert.True(units.hidden);
			Assert.Equal(-600, Y(units));
			// Closing the units tab returns it to −600 and leaves its header clickable.
			Assert.False(units.unitsTab.activeSelf);
			Assert.True(units.clicker.interactable);
		}
	}
}
