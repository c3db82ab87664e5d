/*
 * Checks that entering the game from the Press Start screen leaves the JourneyHome music track
 * playing.
 */
using Xunit;

namespace AskMyAvatar.Tests
{
    public class AudioTests
    {
        [Fact]
        public void EnteringTheGameStartsTheMusic()
        {
            using (GameRun run = new GameRun())
            {
                run.EnterGame();
                Assert.True(run.Game.mcAudioManager.IsPlaying("MUSIC_JourneyHome"));
            }
        }
    }
}
