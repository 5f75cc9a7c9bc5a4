using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    /// Can be implemented by Cutscene Items that support multiple actors.
    /// </summary>
    public interface IMultiActorTrack
    {
        /// <summary>
        /// Getter only, but callers can still change the returned list.
        /// </summary>
        List<Transform> Actors { get; }
    }
}
