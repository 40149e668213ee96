namespace CatapultAttack_Win
{
    /// <summary>
    /// Gives a well-known name to each state a screen can be in,
    /// so rather than immediately deleting screens they can
    /// gradually fade on or off as they transition.
    /// </summary>
    public enum ScreenState
    {
        /// <summary>
        /// The order runs from appearing, to shown, to leaving, to not drawn.
        /// </summary>
        TransitionOn, Active, TransitionOff, Hidden
    }
}
