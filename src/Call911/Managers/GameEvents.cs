/*
 * A plain C# event hub for reports and police. Each Raise method invokes its delegate only when
 * something is subscribed, so raising with no listeners does nothing. The two selection raisers
 * also write a line to the Unity console.
 */
using UnityEngine;
using Call911.Police;
using Call911.Report;
using Call911.GameLogic;

namespace Call911.Managers
{
    public class GameEvents
    {
        public delegate void ReportDelegate(ReportBase report);
        public delegate void PoliceDelegate(PoliceBase police);

        public event ReportDelegate OnCallAllToReport;
        public event ReportDelegate OnReportSelected;
        public event PoliceDelegate OnPoliceSelect;

        /// <summary>
        /// This raises OnCallAllToReport, so code reacting to new reports must subscribe to that
        /// event.
        /// </summary>
        public void RaiseOnNewReport(ReportBase report)
        {
            if (OnCallAllToReport != null)
            {
                OnCallAllToReport(report);
            }
        }

        public void RaiseOnReportSelected(ReportBase report)
        {
            Debug.Log("Report Selected Event");
            if (OnReportSelected != null)
            {
                OnReportSelected(report);
            }
        }

        public void RaiseOnPoliceSelect(PoliceBase police)
        {
            Debug.Log("Squad Selected Event");
            if (OnPoliceSelect != null)
            {
                OnPoliceSelect(police);
            }
        }
    }
}
