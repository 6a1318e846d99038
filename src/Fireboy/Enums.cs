namespace Fireboy
{
    public enum GameState
    {
        Playing,
        Wait,
        Win
    }

    public enum CharacterState
    {
        Idle,
        Move,
        Jump,
        Win,
        Dead
    }

    /// <summary>
    /// All is counted as female and can be taken by either character.
    /// </summary>
    public enum DiamondType
    {
        Male,
        Female,
        All
    }

    public enum GateType
    {
        Male,
        Female
    }

    /// <summary>
    /// All kills both characters, Blue the male one, Red the female one.
    /// </summary>
    public enum TrapType
    {
        All,
        Blue,
        Red
    }

    /// <summary>
    /// Matched by name against ElevatorSprite.color.
    /// </summary>
    public enum ElevatorColor
    {
        Yellow
    }

    /// <summary>
    /// A key light moves its elevators only for a beam of its own color.
    /// </summary>
    public enum LineRendererColor
    {
        Blue,
        Red
    }
}
