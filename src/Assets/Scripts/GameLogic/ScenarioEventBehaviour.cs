namespace Assets.Scripts.GameLogic
{
    using Call911.General;

    /// <summary>
    /// The behaviour for the scenario event game object.
    /// </summary>
    public class ScenarioEventBehaviour : Singleton<ScenarioEventBehaviour>
    {   
    }
}
