using System;
using Microsoft.Xna.Framework;

namespace CatapultAttack_Win;

/// <summary>
/// Event arguments carrying the index of the player who triggered the event.
/// </summary>
class PlayerIndexEventArgs : EventArgs
{
    PlayerIndex playerIndex;

    public PlayerIndexEventArgs(PlayerIndex playerIndex)
    {
        this.playerIndex = playerIndex;
    }

    /// <summary>
    /// Read-only; set once in the constructor.
    /// </summary>
    public PlayerIndex PlayerIndex
    {
        get { return playerIndex; }
    }
}
