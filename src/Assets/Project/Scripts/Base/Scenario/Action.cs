namespace Assets.Project.Scripts.Base.Scenario
{
    /// <summary>
    /// Действие из меню действий
    /// </summary>
    public enum Action
    {
        /// <summary>
        /// Values follow declaration order from 0; defaultScenarios comes last.
        /// </summary>
        toWatch,
        toSpeak,
        toUse,
        toTake,
        toWalk,
        toGive,
        toVich,
        defaultScenarios,
    }
}
