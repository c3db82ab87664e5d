using Microsoft.Xna.Framework;

namespace AskMyAvatar
{
    /// <summary>
    /// Supplies the placement, facing and motion of a sound source; Forward and Up together fix its
    /// orientation.
    /// </summary>
    public interface IAudioEmitter
    {
        /// <summary>
        /// Gets the position of the emitter.
        /// </summary>
        Vector3 Position
        {
            get;
        }

        /// <summary>
        /// Gets the direction in which the emitter is facing.
        /// </summary>
        Vector3 Forward
        {
            get;
        }

        /// <summary>
        /// Gets the tilt of the emitter.
        /// </summary>
        Vector3 Up
        {
            get;
        }

        /// <summary>
        /// Gets the velocity vector of the emitter.
        /// </summary>
        Vector3 Velocity
        {
            get;
        }
    }
}
