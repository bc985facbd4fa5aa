namespace Call911.GameLogic
{
    /// <summary>
    /// Event class for team member.
    /// </summary>
    public class TeamMemberEvent
    {
        /// <summary>
        /// The type of team member event
        /// </summary>
        public enum TeamMemberEventType
        {
            /// <summary>
            /// A new level
            /// </summary>
            NEW_LEVEL,

            /// <summary>
            /// The dead
            /// </summary>
            DEAD,

            /// <summary>
            /// The injured
            /// </summary>
            INJURED,

            /// <summary>
            /// The heavily injured
            /// </summary>
            HEAVILY_INJURED
        }

        /// <summary>
        /// The member
        /// </summary>
        public TeamMember member;

        /// <summary>
        /// The type
        /// </summary>
        public TeamMemberEventType type;

        /// <summary>
        /// Initializes a new instance of the <see cref="TeamMemberEvent"/> class.
        /// </summary>
        /// <param name="member">
        /// The member.
        /// </param>
        /// <param name="type">
        /// The type.
        /// </param>
        public TeamMemberEvent(TeamMember member, TeamMemberEventType type)
        {
            // Both values are stored as given and are not checked for null.
            this.member = member;
            this.type = type;
        }
    }
}
