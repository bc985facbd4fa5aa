/*
 * Holds a police or medical unit's squad, its behaviour component, and the criminals or injured
 * carried in its vehicle, along with the actions the game performs on it. Picking someone up adds
 * them to a list and updates the seat display. Dropping off adds the count to level statistics,
 * clears the list, reports on the radio and readies the unit for its next call. Movement requests
 * go through the behaviour state. The relocation methods also reset the GroundFollower's attached
 * node, so later path searches start at the new spot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Call911.Follower;
using Call911.General;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Behaviour;
using LocalizationEditor;
using Call911.Police;

namespace Call911.Police
{
	/// <summary>
	/// Klasa podstawowa dla policjantów w grze i osób trafiających do pojazdu (uczestniczących w zdarzeniu)
	/// </summary>
	public class PoliceBase : BaseLivingThing
	{
		public PoliceSquad squad;
		public PoliceBehaviourComponent behaviour;
		public string atPlaceName;
		public Transform pinTag;

		public List<EventCriminal> criminalsInCar = new List<EventCriminal>();
		public List<Injuried> injuriedInCar = new List<Injuried>();

		// Use this for initialization
		void Start ()
		{
			behaviour = GetComponent<PoliceBehaviourComponent> ();
			pinTag = transform.Find("Tag");			
					
			// Both axes use the scale value for the current preference scale mode, while z stays
			// at 1.
			transform.localScale = new Vector3 (ScaleHelper.scaleValue [Singleton<PreferencesEdit>.instance.scaleMode], ScaleHelper.scaleValue [Singleton<PreferencesEdit>.instance.scaleMode], 1);
		}

		public void selectThis ()
		{
			tellOnRadio ("choose", 2, true);

			// The report panel opens only in landscape orientation and only when the unit has a
			// target report.
			if (behaviour.targetReport != null && GameOrientation.current == GameOrientation.ORIENTATION_MODE.LANDSCAPE) {
				GameManager.instance.showReportPanel(behaviour.targetReport.reportInstance);
			}			
		}

		public void dropCriminals() {			
			// With an empty list nothing happens, so no radio message or reset occurs.
			if (criminalsInCar.Count > 0) {
				GameManager.instance.levelData.statistics.criminalsCatched += criminalsInCar.Count;
				criminalsInCar.Clear ();
				
				tellOnRadio ("inprison");
				GetComponent<PoliceVisual>().setSeatsTaken (0);
				GetComponent<PoliceBehaviourComponent>().GetReadyForNextCall ();
			}
		}


		/// <summary>
		/// Looks up the text under "teamsvoices." plus textid and replaces {1} with value when one
		/// is given. It shows the text for time; the sound and news entry are optional. Example:
		/// tellOnRadio("inhospital") shows the text for 3 with no sound.
		/// </summary>
		public void tellOnRadio(string textid, int time = 3, bool playradio = false, string value = "", bool registerOnNews = false) {

			string textToShow = LEManager.Get ("teamsvoices." + textid);

			if (value != string.Empty) {
				textToShow = textToShow.Replace ("{1}", value);
			}

			GetComponent<PoliceVisual>().SetText( textToShow, time );

			if (playradio) {
				RadioControllerNew.instance.playSound("rvoice_" + textid + "_", squad.getVoiceId());
			}

			if (registerOnNews) {
				GameManager.instance.topPanel.newsTopPanel.addNewText(this, textToShow);
			}
		}

		public void dropInjuried() {
			if (injuriedInCar.Count > 0) {
				GameManager.instance.levelData.statistics.injuriedInHospital += injuriedInCar.Count;

				AchievementManager.instance.setAchievementStat("stat_injuriedInHospital", injuriedInCar.Count, "achiv_meds");

				injuriedInCar.Clear ();

				tellOnRadio ("inhospital");
				GetComponent<PoliceVisual>().setSeatsTaken (0);
				GetComponent<PoliceBehaviourComponent>().GetReadyForNextCall ();
			}

		}

		public bool hasFreePlace() {
			// A seat is free while the count is below the squad maximum, so a maximum of 0 always
			// gives false.
			return criminalsInCar.Count < squad.getMaxCriminals ();
		}

		public bool hasFreeMedicalPlace() {
			return injuriedInCar.Count < squad.getMaxInjuried ();
		}

		public void takeCriminal(EventCriminal eventCriminal) {
			criminalsInCar.Add(eventCriminal);
			eventCriminal.scene.reportInstance.addReportEntry(LocalizationEditor.LEManager.Get("afterActionReport.taken_to_custody").Replace("{1}", eventCriminal.appearance.name));

			GetComponent<PoliceVisual>().setSeatsTaken (criminalsInCar.Count);
		}

		public void takeInjuried(Call911.GameLogic.Injuried inj) {
			Debug.Log("injuried taken");
			inj.scene.reportInstance.addReportEntry(LocalizationEditor.LEManager.Get("afterActionReport.taken_to_hospital").Replace("{1}", inj.getName()));

			// The injured person leaves the scene before being added to the car.
			inj.scene.removeElement(inj);

			injuriedInCar.Add (inj);

			GetComponent<PoliceVisual>().setSeatsTaken (injuriedInCar.Count);

			// When leaving is allowed, the unit stays only if the scene still has injured people
			// and a seat is free. Otherwise it checks the scene with the first squad member,
			// leaves the report, radios and heads to base.
			if (behaviour.stateOnsite.canLeaveReport())
			{
				bool sthToTake = false;
				if (inj.scene.countType<Call911.GameLogic.Injuried>() > 0 
				    && hasFreeMedicalPlace())
				{
					sthToTake = true;
				}

				if (!sthToTake) {

					inj.scene.checkResolved(squad.members[0]);
					leaveReportOrder();

					tellOnRadio ("medtransport", 3, true);

					behaviour.getState().goToBase();
				}
			}
		}

		public void leaveReportOrder() {
			

			if (behaviour.getTargetReport() != null) {
					behaviour.getTargetReport().reportInstance.eventScene.removeSquad (squad);
			}			
		}

		public void reportFinished() {
			behaviour.getState().goToBase ();
		}

		public void setDefaultLocation() {
			// A squad with no assigned place is put at a random station instead.
			if (squad.assignedToPlace != null) {
				transform.localPosition = GameManager.instance.latLonToVect (squad.assignedToPlace.lat, squad.assignedToPlace.lon);
			} else {
				GameManager.instance.assignToRandomStation (this);
			}

			Call911.Follower.GroundFollower gf = GetComponent<GroundFollower>();
			if (gf) {
				gf.setAttached();
			}
		}

		public void setLocation(double lat, double lon) {
			transform.localPosition = GameManager.instance.latLonToVect (lat, lon);
			Call911.Follower.GroundFollower gf = GetComponent<GroundFollower>();
			if (gf) {
				gf.setAttached();		
			}
		}

		// Wysyła jednostkę do wskazanego punktu

		public void GoToPoint(Vector3 point) {			
			TutorialManager.instance.notifyAction (TutorialManager.TUTORIALACTION.SEND);
			((this.Behaviour as PoliceBehaviourComponent)).getState().goToPlace (point);
		}

		// Wysyła jednostkę do zgłoszenia

		public void GoToReport(Call911.Report.ReportBase report) {
			// Only the first vehicle's type decides: "police" notifies UNITSENT and any other type
			// notifies SENTWRONG.
			if (squad.vehicles [0].ofType.type == "police") {
				TutorialManager.instance.notifyAction (TutorialManager.TUTORIALACTION.UNITSENT);
			} else {
				TutorialManager.instance.notifyAction (TutorialManager.TUTORIALACTION.SENTWRONG);
			}
			

			(this.Behaviour as PoliceBehaviourComponent).getState().goToReport(report);
			if (Preferences.deselectPoliceAfterRequest) {
				GameManager.instance.gameEvents.RaiseOnPoliceSelect (null);
			}
		}
		
		// React to User's interagtion with bubble

		internal void ReactToVision (Call911.Report.ReportBase rb)
		{
			(this.Behaviour as PoliceBehaviourComponent).getState().ReactToVision (rb);
		}

		public string vehicleSeatsStatus() {
			string seats = string.Empty;
			
			// Police vehicles show criminal seats and others show injured seats, for example "2 /
			// 4". "0 / 0" becomes empty, so no label is shown.
			if (squad.vehicles [0].ofType.type == "police") {
				seats = criminalsInCar.Count.ToString () + " / " + squad.getMaxCriminals ().ToString ();
			} else {
				seats = injuriedInCar.Count.ToString () + " / " + squad.getMaxInjuried ().ToString ();
			}
			
			if (seats == "0 / 0") {
				seats = string.Empty;
			}
			return seats;
		}
	}
}
