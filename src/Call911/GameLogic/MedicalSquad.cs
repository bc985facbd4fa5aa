namespace Call911.GameLogic
{
    /// <summary>
    /// The medical squad.
    /// </summary>
    public class MedicalSquad
    {
    }
}
