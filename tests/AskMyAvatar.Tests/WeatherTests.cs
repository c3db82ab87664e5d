/*
 * Checks that the leaves particle system, read by reflection from the game's weather manager, is
 * registered with the particle manager after entering the game and gone after quitting to press
 * start.
 */
using Xunit;

namespace AskMyAvatar.Tests
{
    public class WeatherTests
    {
        [Fact]
        public void EnteringTheGameStartsTheFallingLeavesAndQuittingStopsThem()
        {
            using (GameRun run = new GameRun())
            {
                run.EnterGame();
                // The field is read once, before quitting, so both checks test the same instance.
                object leaves = GameRun.Field<object>(GameRun.Field<WeatherManager>(run.Game, "mWeatherManager"), "mLeavesParticleSystem");
                Assert.True(run.Game.mcParticleSystemManager.ContainsParticleSystem((DPSF.ParticleSystems.DefaultTexturedQuadTextureCoordinatesParticleSystem)leaves));

                run.QuitToPressStart();
                Assert.False(run.Game.mcParticleSystemManager.ContainsParticleSystem((DPSF.ParticleSystems.DefaultTexturedQuadTextureCoordinatesParticleSystem)leaves));
            }
        }
    }
}
