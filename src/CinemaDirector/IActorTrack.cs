using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    /// Can be implemented by Cutscene Items that support an Actor.
    /// </summary>
    public interface IActorTrack
    {
        /// <summary>
        /// Getter only, so callers cannot reassign the actor through this interface.
        /// </summary>
        Transform Actor { get; }
    }
}
