namespace Call911.GameLogic
{
    /// <summary>
    /// The fire squad.
    /// </summary>
    public class FireSquad
    {
    }
}
