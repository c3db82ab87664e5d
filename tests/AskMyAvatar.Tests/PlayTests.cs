/*
 * Drives the game through a GameRun harness and a virtual gamepad, then checks play behaviour
 * frame by frame: walking and camera follow, the avatar crowd, question dialogs, answering, the
 * tenth-answer message, resetting answers, buying in trial, pad disconnection and sign-out. Each
 * test opens its own GameRun in a using block so the run is disposed when the test ends. Tests
 * advance the game with Frames, Tap, RunUntil and helpers such as StartAnswering and
 * StandNextToAnAvatar, then read game fields directly. Stick state is set through static
 * VirtualGamePad calls, and every test that pushes the stick returns it to zero afterwards.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using XboxController;
using Xunit;

namespace AskMyAvatar.Tests
{
    public class PlayTests
    {
        [Fact]
        public void TheStickWalksThePlayerWhereItPointsAndTheCameraFollows()
        {
            using (GameRun run = new GameRun())
            {
                run.StartAnswering();
                // The start positions are recorded so that movement can be measured as a
                // difference rather than against absolute coordinates.
                Vector3 player = run.Game.mPlayerCollider.World.Translation;
                Vector3 camera = run.Game.camera.Position;

                AvatarManagerXbox avatars = run.Game.mAvatarManager;
                // After 30 frames of full right stick (X = 1, Y = 0), the signed-in player's
                // avatar must be in the Walk animation, and at least one active cue's name must
                // start with "Footstep".
                VirtualGamePad.MoveLeftStick(new Vector2(1, 0));
                run.Frames(30);
                Assert.Equal(AvatarAnimatorBase.AnimationType.Walk, avatars.mAvatars[avatars.mSignedInPlayerIndex].mCurrentAnimationType);
                Assert.Contains(run.Game.mcAudioManager.activeCues, cue => cue.Cue.Name.StartsWith("Footstep"));
                // The stick is released before measuring so the pad is left neutral, and the 5
                // extra frames are included in the measured displacement.
                VirtualGamePad.MoveLeftStick(Vector2.Zero);
                run.Frames(5);

                // Pushing only X must move the player more than 1 unit along +X while Z drifts no
                // more than 0.2 either way, and the camera must also have moved more than 1 unit
                // in X.
                Vector3 walked = run.Game.mPlayerCollider.World.Translation - player;
                Assert.True(walked.X > 1f, "walked " + walked);
                Assert.InRange(walked.Z, -0.2f, 0.2f);
                Assert.True(run.Game.camera.Position.X - camera.X > 1f);
            }
        }

        [Fact]
        public void TheCrowdIsThePlayersAvatarAndRandomAvatarsNamedFromTheNamesFile()
        {
            using (GameRun run = new GameRun("CrowdTester"))
            {
                run.StartAnswering();
                AvatarManagerXbox avatars = run.Game.mAvatarManager;
                // The first line of the names file is skipped, and each remaining line is split on
                // tabs so that every field is a candidate name; for example, the line "Ann\tBob"
                // yields "Ann" and "Bob".
                string[] names = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Content", "AvatarNames", "default_names.txt"))
                    .Skip(1).SelectMany(line => line.Split('\t')).ToArray();

                // The crowd fills all MAX_AVATARS slots and every slot is active. The slot at
                // mSignedInPlayerIndex carries the gamertag given to GameRun, and every other
                // slot's name must come from the names list.
                Assert.Equal(Globals.MAX_AVATARS, avatars.mAvatars.Count);
                Assert.Equal("CrowdTester", avatars.mAvatars[avatars.mSignedInPlayerIndex].mSunburnsAvatarObject.Name);
                Assert.All(avatars.mAvatars, avatar => Assert.True(avatar.IsActive()));
                // The indexed overload of Where excludes the player's own slot by its position.
                Assert.All(avatars.mAvatars.Where((avatar, i) => i != avatars.mSignedInPlayerIndex),
                    avatar => Assert.Contains(avatar.mSunburnsAvatarObject.Name, names));
            }
        }

        [Fact]
        public void StandingStillNextToAnAvatarAsksItsQuestionAndWalkingAwayClosesIt()
        {
            using (GameRun run = new GameRun())
            {
                run.StartAnswering();
                run.StandNextToAnAvatar();

                // TrimEnd allows trailing whitespace after the question mark, and the hot square
                // must have any visibility other than None while the question is shown.
                Assert.EndsWith("?", run.Game.mAvatarDialog.GetCurrentMessage().TrimEnd());
                Assert.True(run.Game.mPlayField.mHotSquare.mSceneObj.Visibility != SynapseGaming.LightingSystem.Core.ObjectVisibility.None);

                // Walking with the stick forward (Y = 1) must close the avatar dialog; RunUntil is
                // given 120 as its bound here.
                VirtualGamePad.MoveLeftStick(new Vector2(0, 1));
                run.RunUntil(() => !run.Game.IsAvatarDialogEnabled(), 120);
                VirtualGamePad.MoveLeftStick(Vector2.Zero);
            }
        }

        [Fact]
        public void AnAvatarNextToThePlayerTurnsToFaceItAndStaysHiddenOnceDisabled()
        {
            using (GameRun run = new GameRun())
            {
                run.StartAnswering();
                int avatar = run.StandNextToAnAvatar();
                run.Frames(30);
                AvatarManagerBase.tAvatarInfo info = run.Game.mAvatarManager.mAvatars[avatar];
                // This is the direction from the avatar to the player, flattened onto the ground
                // plane by zeroing Y. A dot product above 0.99 with the avatar's forward vector
                // means they are within about 8.1 degrees, since acos 0.99 ≈ 8.1°.
                Vector3 facing = run.Game.mPlayerCollider.World.Translation - info.mPosition;
                facing.Y = 0;
                Assert.True(Vector3.Dot(Vector3.Normalize(facing), info.mSunburnsAvatarObject.World.Forward) > 0.99f);

                // After being disabled, the avatar's scene object must have visibility None within
                // 5 frames, even though the player is still standing next to it.
                run.Game.AvatarManager_DisableAvatar(avatar);
                run.Frames(5);
                Assert.Equal(SynapseGaming.LightingSystem.Core.ObjectVisibility.None, run.Game.mAvatarManager.mAvatars[avatar].mSunburnsAvatarObject.Visibility);
            }
        }

        [Fact]
        public void AnsweringYesShowsTheResultsAndTheQuestionIsNotAskedAgain()
        {
            using (GameRun run = new GameRun())
            {
                run.StartAnswering();
                int avatar = run.StandNextToAnAvatar();
                // The index is kept from before answering so the same question can be looked up in
                // the saved info and compared against later draws.
                int question = run.Game.mAvatarManager.mAvatars[avatar].mQuestionIndex;

                // The two A taps must end with the stats dialog open and the YES_Button sound
                // playing.
                run.Tap(Buttons.A);
                run.Tap(Buttons.A);
                Assert.True(run.Game.IsStatsDialogEnabled());
                Assert.True(run.Game.mcAudioManager.IsPlaying("YES_Button"));
                QuestionManager questions = run.Game.mPlayField.mQuestionManager;
                // The state is read back from the string that BuildQuestionsInfoToSave produces,
                // so this checks the saved form of the answer.
                Assert.Equal(QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_YES,
                    questions.GetQuestionState(questions.BuildQuestionsInfoToSave(), question));

                // After Continue, the avatar dialog is closed and the avatar's
                // mTimeUntilMessageDisplay is positive, so its next message waits.
                run.Continue();
                Assert.False(run.Game.IsAvatarDialogEnabled());
                Assert.True(run.Game.mAvatarManager.mAvatars[avatar].mTimeUntilMessageDisplay > System.TimeSpan.Zero);
                // Fifty random draws for the same avatar must never return the answered index. A
                // draw with empty text maps to -1, so it can never match.
                for (int i = 0; i < 50; i++)
                    Assert.NotEqual(question, questions.GetNextRandomQuestion(out int asked, avatar) == "" ? -1 : asked);
            }
        }

        [Fact]
        public void TheTenthAnswerShowsCongratsAndSavesTheScores()
        {
            using (GameRun run = new GameRun())
            {
                run.StartAnswering();
                // Even values of i answer with A and odd values with B, giving five of each. After
                // the tenth answer, the message dialog must mention "10", and Scores.txt must
                // exist under the folder "Ask My Avatar Save 0_0" in the run's save directory.
                for (int i = 0; i < 10; i++)
                {
                    run.StandNextToAnAvatar();
                    run.Answer(i % 2 == 0 ? Buttons.A : Buttons.B);
                }

                Assert.True(run.Game.IsMessageDialogEnabled());
                Assert.Contains("10", GameRun.Field<MessageDialog>(run.Game, "mMessageDialog").GetCurrentMessage());
                Assert.True(File.Exists(Path.Combine(run.SaveDir, "Ask My Avatar Save 0_0", "Scores.txt")));
            }
        }

        [Fact]
        public void ResetMyAnswersAsksAndMakesEveryQuestionAvailableAgain()
        {
            using (GameRun run = new GameRun())
            {
                run.StartAnswering();
                run.StandNextToAnAvatar();
                run.Answer(Buttons.A);
                QuestionManager questions = run.Game.mPlayField.mQuestionManager;
                // This count is taken after one answer, so the reset must add back exactly that
                // one question.
                int available = questions.mQuestionsAvailable.Count;

                // Start opens the pause menu. Down then A picks the entry that raises a
                // confirmation dialog, and Down then A inside that dialog performs the reset.
                run.Tap(Buttons.Start);
                Assert.True(run.Game.IsPauseMenuEnabled());
                run.Tap(Buttons.DPadDown);
                run.Tap(Buttons.A);
                Assert.True(run.Game.IsConfirmationDialogEnabled());
                run.Tap(Buttons.DPadDown);
                run.Tap(Buttons.A);

                // Once the dialog closes, the available count has grown by one and no '2'
                // character remains in the saved question info.
                Assert.False(run.Game.IsConfirmationDialogEnabled());
                Assert.Equal(available + 1, questions.mQuestionsAvailable.Count);
                Assert.DoesNotContain('2', questions.BuildQuestionsInfoToSave());

                // Up then A picks the entry that closes the pause menu.
                run.Tap(Buttons.DPadUp);
                run.Tap(Buttons.A);
                Assert.False(run.Game.IsPauseMenuEnabled());
            }
        }

        [Fact]
        public void InTrialBuyGameLeavesTheGameUnpaid()
        {
            using (GameRun run = new GameRun())
            {
                run.EnterGame();
                run.Tap(Buttons.DPadUp);
                Assert.Equal(3, run.Game.mPauseMenu.mCurrentPauseMenuLineSelected);
                run.Tap(Buttons.A);
                Assert.True(run.Game.IsTrialMode());
            }
        }

        [Fact]
        public void UnpluggingThePadPausesTheGameUntilItIsBack()
        {
            using (GameRun run = new GameRun())
            {
                run.StartAnswering();
                // Disconnecting must raise the pause menu within 3 frames, and the player position
                // is recorded then for the later comparison.
                VirtualGamePad.Disconnect();
                run.Frames(3);
                Assert.True(run.Game.IsPauseMenuEnabled());
                Vector3 player = run.Game.mPlayerCollider.World.Translation;

                VirtualGamePad.Reconnect();
                run.Frames(3);
                // After reconnecting, A dismisses the pause menu, and 15 frames of forward stick
                // must move the player away from the recorded position.
                run.Tap(Buttons.A);
                Assert.False(run.Game.IsPauseMenuEnabled());
                VirtualGamePad.MoveLeftStick(new Vector2(0, 1));
                run.Frames(15);
                VirtualGamePad.MoveLeftStick(Vector2.Zero);
                Assert.NotEqual(player, run.Game.mPlayerCollider.World.Translation);
            }
        }

        [Fact]
        public void SigningOutGoesBackToPressStart()
        {
            using (GameRun run = new GameRun())
            {
                run.StartAnswering();
                // Signing out the game's player index must return the game state to the
                // press-start screen within 3 frames.
                Gamer.SignedInGamers.SignOut(run.Game.GetPlayerIndex());
                run.Frames(3);
                Assert.Equal(AskMyAvatarGame.Actions.GAMESTATE_PRESS_START_SCREEN, run.Game.GetGameState());
            }
        }
    }
}
