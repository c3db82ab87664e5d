/*
 * Covers the way into and out of the game: boot to press start, Start signing in, quitting back to
 * press start, and B exiting from there. It also covers main-menu choices reached through the
 * quit-to-main-menu confirmation. Each test uses its own GameRun, and OpenMainMenuAndChoose is the
 * shared path that counts Down taps from the first main-menu line.
 */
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
                // At press start, the camera's current target offset must equal
                // TPSCamera.TargetOffset.
                Assert.Equal(TPSCamera.TargetOffset, run.Game.camera.mTargetOffsetInfo.mCurrent);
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
                // The handler is attached before B is tapped so the Exiting event cannot be
                // missed, and RunUntil then waits for the flag.
                run.Game.Exiting += (sender, args) => exited = true;
                run.Tap(Buttons.B);
                run.RunUntil(() => exited);
            }
        }

        /// <summary>
        /// Enters the game, raises the quit-to-main-menu question and picks its second option. It
        /// waits for the main-menu state with no fade to black running, taps A once, then moves
        /// down `downs` lines and chooses; for example, 4 picks the fifth line.
        /// </summary>
        private static void OpenMainMenuAndChoose(GameRun run, int downs)
        {
            run.EnterGame();
            run.Game.AskIfUserWantsToQuitToMainMenu();
            run.Frames(1);
            run.Tap(Buttons.DPadDown);
            run.Tap(Buttons.A);
            run.RunUntil(() => run.Game.GetGameState() == AskMyAvatarGame.Actions.GAMESTATE_MAIN_MENU && !run.Game.IsFadeToBlackSystemActive());
            run.Tap(Buttons.A);
            for (int i = 0; i < downs; i++)
                run.Tap(Buttons.DPadDown);
            run.Tap(Buttons.A);
        }

        [Fact]
        public void MainMenuExitAsksToQuit()
        {
            using (GameRun run = new GameRun())
            {
                OpenMainMenuAndChoose(run, 4);
                Assert.True(run.Game.IsConfirmationDialogEnabled());
            }
        }

        [Fact]
        public void MainMenuBuyGameInTrialGoesToTheMarketplaceAndLeavesTheGameUnpaid()
        {
            using (GameRun run = new GameRun())
            {
                OpenMainMenuAndChoose(run, 5);
                Assert.False(run.Game.IsConfirmationDialogEnabled());
                Assert.Equal(MainMenu.Actions.MENU_MAIN_PANEL, run.Game.mMainMenu.mState);
                Assert.Equal(0, run.Game.mMainMenu.mCurrentFullMenuLineSelected);
                Assert.True(run.Game.IsTrialMode());
            }
        }
    }
}
