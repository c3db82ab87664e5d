/*
 * Pairs a sound cue with its 3D emitter, its creation game time, a machine identifier and an
 * optional arcade machine index.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Audio;

namespace AskMyAvatar
{
    public class Cue3D
    {
        public Cue Cue;
        public IAudioEmitter Emitter;
        public float CurrentGameTime;       // When the cue was created  
        public int UniqueMachineIdentifier;
        public bool CueIsTiedToAnArcadeMachine = false;
        public int ArcadeMachineIndex;
    }
}
