using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AskMyAvatar.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootReachesPressStart()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToPressStart();
                Assert.Equal(AskMyAvatarGame.Actions.GAMESTATE_PRESS_START_SCREEN, run.Game.GetGameState());
            }
        }

        [Fact]
        public void StartSignsInAndEntersTheGameWithThePauseMenuOpen()
        {
            using (GameRun run = new GameRun("StartTester"))
            {
                run.EnterGame();
                Assert.True(run.Game.IsPauseMenuEnabled());
                Assert.Equal("StartTester", run.Game.GetSignedInGamerTag());
            }
        }

        [Fact]
        public void QuitReturnsToPressStartWhereBEndsTheGame()
        {
            using (GameRun run = new GameRun())
            {
                run.EnterGame();
                run.QuitToPressStart();

                bool exited = false;
                run.Game.Exiting += (sender, args) => exited = true;
                run.Tap(Buttons.B);
                run.RunUntil(() => exited);
            }
        }
    }
}
