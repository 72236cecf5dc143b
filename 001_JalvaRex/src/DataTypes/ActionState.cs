namespace JalvaRex.DataTypes
{
    /// <summary>
    /// What the program is busy with; Idle is the only state in which the panels accept input.
    /// </summary>
    public enum ActionState
    {
        Initializing,
        Idle,
        Scanning,
        Opening,
        Printing,
        Emailing,
        Saving
    }
}
