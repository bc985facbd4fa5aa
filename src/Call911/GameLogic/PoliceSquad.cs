namespace Call911.GameLogic
{
    using System;
    using System.Xml.Serialization;

    using Call911.General;
    using Call911.Managers;

    /// <summary>
    /// Class, extending squad class (police)
    /// </summary>
    [Serializable]
    public class PoliceSquad : Squad
    {
        /// <summary>
        /// The squad label
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public SquadPanel squadLabel;

        /// <summary>
        /// The voice id
        /// </summary>
        private string voiceId;

        /// <summary>
        /// Initializes a new instance of the <see cref="PoliceSquad"/> class.
        /// </summary>
        public PoliceSquad()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PoliceSquad"/> class.
        /// </summary>
        /// <param name="ld">
        /// The level data.
        /// </param>
        public PoliceSquad(LevelData ld)
        {
            // Picks the lowest number no squad has. For example, squads numbered 4, 1, 2 give 3.
            int newNo = 1;
            while (ld.squads.Exists(sq => sq.squadNo == newNo))
            {
                newNo++;
            }

            this.squadNo = newNo;
            // The integer maximum is exclusive, so this gives voice1 or voice2. voice3 is returned
            // only by getVoiceId.
            this.voiceId = "voice" + UnityEngine.Random.Range(1, 3);
        }

        /// <summary>
        /// Assigns the vehicle.
        /// </summary>
        /// <param name="vehicle">
        /// The vehicle.
        /// </param>
        /// <returns>True or false, depending on the content</returns>
        public bool assignVehicle(PoliceVehicleInstance vehicle)
        {
            // An empty squad takes any vehicle. A squad that already has vehicles also needs a
            // matching type and a current count below maxInTeam. The vehicle is linked back to
            // the squad only when it is added.
            if ((this.vehicles.Count > 0
                && this.vehicles.Count < this.vehicles[0].ofType.maxInTeam
                && this.vehicles[0].ofType == vehicle.ofType) || this.vehicles.Count == 0)
            {
                this.vehicles.Add(vehicle);
                vehicle.assignedTo = this;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Assigns the policeman.
        /// </summary>
        /// <param name="policeman">
        /// The policeman.
        /// </param>
        /// <returns>True or false, depending on the content</returns>
        public bool assignPoliceman(TeamMember policeman)
        {
            // Always accepted, with no seat limit. Compare getMaxPolicemen.
            policeman.assignedTo = this;
            this.members.Add(policeman);
            return true;
        }

        /// <summary>
        /// Unassigns the vehicle.
        /// </summary>
        /// <param name="vehicle">
        /// The vehicle.
        /// </param>
        public void unassignVehicle(PoliceVehicleInstance vehicle)
        {
            // The vehicle's assignedTo link is left unchanged.
            this.vehicles.Remove(vehicle);
        }

        /// <summary>
        /// Unassigns the policeman.
        /// </summary>
        /// <param name="policeman">
        /// The policeman.
        /// </param>
        public void unassignPoliceman(TeamMember policeman)
        {
            this.members.Remove(policeman);
        }

        /// <summary>
        /// Gets the voice id.
        /// </summary>
        /// <returns>The voice id field</returns>
        internal string getVoiceId()
        {
            // Squads led by a member with sex "W" always use voice3.
            if (this.members.Count > 0 && this.members[0].appearance.sex == "W")
            {
                return "voice3";
            }

            return this.voiceId;
        }

        /// <summary>
        /// Gets the max speed. (based on the vehicle's class and team's skill)
        /// </summary>
        /// <returns>The max speed</returns>
        public float getMaxSpeed()
        {
            #region Variables

            float bestDriverSkill;

            #endregion

            // Without members the skill stays 0, giving 0.25 × maxSpeed.
            bestDriverSkill = 0f;

            #region get best driver skill

            foreach (TeamMember member in this.members)
            {
                if (bestDriverSkill < member.drivingSkill)
                    bestDriverSkill = member.drivingSkill;
            }

            #endregion

            // Needs at least one vehicle. For example, maxSpeed 100 and best skill 0.5 give 75.
            // During blizzard deployment, a speedModif of 0.5 makes that 37.5.
            if (Singleton<GameManager>.instance.levelData.scenarioEventid == "event_blizzard"
                && Singleton<GameManager>.instance.deploymentMode)
            {
                return this.vehicles[0].ofType.maxSpeed * (0.25f + bestDriverSkill) * this.vehicles[0].ofType.speedModif;
            }

            return this.vehicles[0].ofType.maxSpeed * (0.25f + bestDriverSkill);
        }

        /// <summary>
        /// Gets the max policemen - sum of props in all vehicles' "teammembersSeats"
        /// </summary>
        /// <returns>The number of max policemen</returns>
        public int getMaxPolicemen()
        {
            #region Variables

            int seats;

            #endregion

            seats = 0;

            // Seats add up over all vehicles. An empty squad gives 0.
            foreach (PoliceVehicleInstance vic in this.vehicles)
            {
                seats += vic.ofType.teammembersSeats;
            }

            return seats;
        }

        /// <summary>
        /// Gets the max criminals number.
        /// </summary>
        /// <returns>the criminals number</returns>
        public int getMaxCriminals()
        {
            #region Variables

            int seats;

            #endregion

            seats = 0;

            foreach (PoliceVehicleInstance vic in this.vehicles)
            {
                seats += vic.ofType.criminalsSeats;
            }

            return seats;
        }

        /// <summary>
        /// Gets the max injuried.
        /// </summary>
        /// <returns>The injuried</returns>
        public int getMaxInjuried()
        {
            // Only the first vehicle's type counts, and at least one vehicle is required.
            return this.vehicles[0].ofType.placesInjuried;
        }

        /// <summary>
        /// Check if any member of the squad is free
        /// </summary>
        /// <returns>Returns whether any of the members can work</returns>
        public bool canWork()
        {
            // Returns false for a squad with no members.
            foreach (TeamMember member in this.members)
            {
                if (member.canWork())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if any member is currently fighting
        /// </summary>
        /// <returns>Returns whether any of the members are fighting</returns>
        public bool isFighting()
        {
            // Returns false for a squad with no members.
            foreach (TeamMember member in this.members)
            {
                if (member.getBehavior().state == MemberBehavior.MemberState.FIGHTING)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
