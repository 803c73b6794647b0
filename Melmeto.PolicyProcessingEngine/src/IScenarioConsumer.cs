namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Implemented by objects that consume a scenario.
    /// </summary>
    public interface IScenarioConsumer
    {
        /// <summary>
        /// This is the scenario the object consumes; it can be replaced through the setter.
        /// </summary>
        ScenarioDeclaration Scenario { get; set; }
    }
}
