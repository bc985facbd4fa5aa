/*
 * Decides when a new emergency report should appear and which type it will be. The report types
 * are loaded from an XML resource into reportTypes, and popularitySum caches the total of their
 * popularity weights. checkForNewReport is polled to decide whether to generate a report.
 * getNewRandomReport then makes a weighted random draw through getNewReportType. Any change to a
 * popularity must be followed by updatePopularity, because the draw scales a random number by the
 * cached sum.
 */
using System;
using System.Xml;
using Assets.Scripts.General;
using Call911;
using Call911.Managers;
using Call911.General;
using Call911.GUI;
using UnityEngine;

namespace Call911.GameLogic
{
    public class ReportsGenerator
    {

        public CityData cityData;
        public NiceDictionary<string, ReportType> reportTypes = new NiceDictionary<string, ReportType>();
        int popularitySum = 0;
        internal float timeToNextGeneration = 5;

        public ReportsGenerator()
        {
            // Integer overload of Random.Range, so the first report comes after 3 to 6 time units.
            this.timeToNextGeneration = UnityEngine.Random.Range(3, 7);
            this.LoadReportsTypes();


            // Depends on speciall version

            if (ConsoleManager.instance.checkSteamVersion())
            {
                UnityEngine.Debug.Log("Special Mode");
                this.reportTypes["rep_piracy"].popularity = 400;
                this.updatePopularity();
            }


        }


        public void LoadReportsTypes()
        {
            XmlDocument document = new XmlDocument();
            Debug.Log("Loading report types... \n ");
            TextAsset asset = Resources.Load(Preferences.reportsDB) as TextAsset;
            document.LoadXml(asset.text);
            XmlElement documentElement = document.DocumentElement;
            XmlNode types = documentElement.SelectSingleNode("reportTypes");
            foreach (XmlElement entry in types.ChildNodes)
            {

                ReportType type = new ReportType(entry);

                // Types tagged with a dlc value are loaded only when special resources are
                // enabled.
                if (type.dlc == string.Empty || GameContent.instance.isSpecialResources())
                {
                    this.reportTypes.Add(type.id, type);
                }
            }
            // Adds onto the existing sum instead of resetting it, unlike updatePopularity.
            foreach (ReportType rt in this.reportTypes.Values)
            {
                this.popularitySum += rt.popularity;
            }
            Debug.Log("Loading report types COMPLETE! types no: " + this.reportTypes.Count + " pop sum: " + this.popularitySum);

        }

        public bool checkForNewReport()
        {
            GameManager manager = GameManager.instance;
            if (Preferences.instantReports)
            {
                // In instant mode the timer and police cap are skipped, and a report is requested
                // whenever fewer than two are queued.
                if (manager.queuedReportsList.Count > 1) return false;
                return true;
            }
            // Caps active reports at police count times difficulty; with 3 police at difficulty 2,
            // nothing is generated above 6 reports, and the timer does not run meanwhile.
            if (manager.reportList.Count > manager.policeList.Count * Preferences.difficulty)
                return false;
            timeToNextGeneration -= GameManager.instance.getGameTimeDelta();

            if (timeToNextGeneration < 0)
            {
                // Each difficulty step above 1 lowers the minimum by 3 and the maximum by 5, so
                // reports come faster.
                this.timeToNextGeneration = UnityEngine.Random.Range(GameManager.instance.levelData.reportTimesMin - (PreferencesEdit.instance.difficulty - 1) * 3, GameManager.instance.levelData.reportTimesMax - (PreferencesEdit.instance.difficulty - 1) * 5);
                return true;
            }
            return false;
        }

        public ReportInstance getNewRandomReport()
        {
            ReportType type;
            // A null draw means the chosen type needs a POI the city lacks, so the draw is
            // repeated.
            do
            {
                type = getNewReportType();
            } while (type == null);
            return new ReportInstance(type);
        }

        public ReportType getNewReportType()
        {
            // Weighted pick: with weights 10 and 30 (sum 40) and rand 25, the first type fails (25
            // ≥ 10), rand drops to 15, and the second is chosen.
            int rand = (int)(UnityEngine.Random.value * popularitySum);

            foreach (ReportType type in this.reportTypes.Values)
            {
                if (rand < type.popularity)
                {
                    if (type.poi == string.Empty || GameManager.instance.cityData.POIs.ContainsKey(type.poi) && GameManager.instance.cityData.POIs[type.poi].Count > 0)
                    {
                        return type;
                    }
                    else return null;
                }
                rand -= type.popularity;
            }
            return null;
        }

        public void setPopularities()
        {
            // Zeroing first leaves only the types listed in the level data drawable.
            if (GameManager.instance.levelData.reportsNullPopulatities)
            {
                foreach (ReportType repType in this.reportTypes.Values)
                {
                    repType.popularity = 0;
                }
            }
            foreach (ReportPop reportPopModification in GameManager.instance.levelData.reportPopularities)
            {
                this.reportTypes[reportPopModification.id].popularity = reportPopModification.pop;
                Debug.Log(this.reportTypes[reportPopModification.id].id + " popularity: " + this.reportTypes[reportPopModification.id].popularity);
            }

            this.updatePopularity();
        }

        public void updatePopularity()
        {
            this.popularitySum = 0;
            foreach (ReportType rt in this.reportTypes.Values)
            {
                this.popularitySum += rt.popularity;
            }
        }

        /// <summary>
        /// Returns a new report (of given ID) or null if no such ID exists.
        /// </summary>
        public ReportInstance newReportByID(string id)
        {
            if (this.reportTypes.ContainsKey(id))
            {
                return new ReportInstance(this.reportTypes[id]);
            }
            UnityEngine.Debug.LogError("No such ID! " + id);
            return null;
        }

    }
}
