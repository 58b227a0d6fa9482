namespace Fertilizer_mixer
{
    /// <summary>
    /// Three unit choices: Weight, Quanitity, and All for both together.
    /// </summary>
    public enum UnitType { 
        Weight,
        Quanitity,
        All
    }
}
