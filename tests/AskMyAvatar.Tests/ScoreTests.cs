/*
 * Checks persistence and the scoreboards. Answers, resets and options written by one GameRun are
 * read back by a second GameRun opened on the first run's SaveDir. In trial the scoreboards are
 * locked; with a paid licence they page, jump to the player, filter to friends, and start and stop
 * the sync manager. The paid test sets a static licence flag on Guide and clears it in finally, so
 * later tests start in trial. The last test exercises TopScoreListContainer on its own through a
 * MemoryStream.
 */
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AskMyAvatar.Tests
{
    public class ScoreTests
    {
        /// <summary>
        /// Answers yes to whatever question the nearest avatar holds and returns that question's
        /// index for later lookup.
        /// </summary>
        private static int AnsweredQuestion(GameRun run)
        {
            run.StartAnswering();
            int avatar = run.StandNextToAnAvatar();
            int question = run.Game.mAvatarManager.mAvatars[avatar].mQuestionIndex;
            run.Answer(Buttons.A);
            return question;
        }

        [Fact]
        public void AnswersGivenBeforeARestartAreNotAskedAgainAfterIt()
        {
            string save_dir;
            int question;
            using (GameRun run = new GameRun())
            {
                question = AnsweredQuestion(run);
                // The first run quits to press start and hands over its save directory before it
                // is disposed.
                run.QuitToPressStart();
                save_dir = run.SaveDir;
            }
            using (GameRun run = new GameRun(saveDir: save_dir))
            {
                run.EnterGame();
                QuestionManager questions = run.Game.mPlayField.mQuestionManager;
                // After the restart, the info saved in list 0 for gamertag "Tester" must show the
                // question answered yes, and the question must be absent from those available.
                Assert.Equal(QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_YES,
                    questions.GetQuestionState(run.Game.GetScores().getQuestionsInfoFromGamertag(0, "Tester"), question));
                Assert.DoesNotContain(question, questions.mQuestionsAvailable);
            }
        }

        [Fact]
        public void ResetMyAnswersSurvivesARestart()
        {
            string save_dir;
            using (GameRun run = new GameRun())
            {
                // This is the same Start, Down, A, Down, A path that resets answers from the pause
                // menu.
                AnsweredQuestion(run);
                run.Tap(Buttons.Start);
                run.Tap(Buttons.DPadDown);
                run.Tap(Buttons.A);
                run.Tap(Buttons.DPadDown);
                run.Tap(Buttons.A);
                save_dir = run.SaveDir;
            }
            using (GameRun run = new GameRun(saveDir: save_dir))
            {
                run.EnterGame();
                // After the restart, no '2' remains in the saved info, and the available count
                // equals the full question count.
                Assert.DoesNotContain('2', run.Game.GetScores().getQuestionsInfoFromGamertag(0, "Tester"));
                Assert.Equal(run.Game.mPlayField.mQuestionManager.mQuestions.Count, run.Game.mPlayField.mQuestionManager.mQuestionsAvailable.Count);
            }
        }

        [Fact]
        public void SavedOptionsLoadBack()
        {
            string save_dir;
            using (GameRun run = new GameRun())
            {
                run.EnterGame();
                // The value 0.5 is exactly representable as a float, so the exact Equal check
                // after reloading is sound.
                run.Game.SetUserPreferences_MusicVolume(0.5f);
                run.Game.SaveGameOptions();
                save_dir = run.SaveDir;
            }
            using (GameRun run = new GameRun(saveDir: save_dir))
            {
                run.EnterGame();
                Assert.Equal(SaveLoadManager.eLoadGameResults.LOAD_GAME_RESULT__SUCCESS, run.Game.mLastLoadOptionResults);
                Assert.Equal(0.5f, run.Game.GetUserPreferences_MusicVolume());
            }
        }

        /// <summary>
        /// Holding both shoulder buttons for 2 frames and then releasing them for 2 must set the
        /// pause menu's mDEBUG_ScoreboardsEnabled flag; the scoreboards object is then taken from
        /// the main menu.
        /// </summary>
        private static Scoreboards OpenScoreboards(GameRun run)
        {
            run.EnterGame();
            XboxController.VirtualGamePad.Press(Buttons.LeftShoulder);
            XboxController.VirtualGamePad.Press(Buttons.RightShoulder);
            run.Frames(2);
            XboxController.VirtualGamePad.Release(Buttons.LeftShoulder);
            XboxController.VirtualGamePad.Release(Buttons.RightShoulder);
            run.Frames(2);
            Assert.True(GameRun.Field<bool>(run.Game.mPauseMenu, "mDEBUG_ScoreboardsEnabled"));
            return run.Game.mMainMenu.mScoreboards;
        }

        private static bool IsLocked(Scoreboards scoreboards)
        {
            // Calls the private instance method IsScoreboardLocked by reflection. If the name
            // stopped matching, GetMethod would return null and the Invoke call would throw.
            return (bool)typeof(Scoreboards).GetMethod("IsScoreboardLocked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scoreboards, null);
        }

        [Fact]
        public void InTrialTheScoreboardsAreLockedAndTheSyncDoesNotStart()
        {
            using (GameRun run = new GameRun("PlayerTagOne"))
            {
                Scoreboards scoreboards = OpenScoreboards(run);
                Assert.True(IsLocked(scoreboards));
                // While the scoreboards are locked, Down must not change the page from 0, and no
                // sync manager may be running.
                run.Tap(Buttons.DPadDown);
                Assert.Equal(0, GameRun.Field<int>(scoreboards, "mCurrentScoreboardPage"));
                Assert.False(run.Game.IsSyncManagerEnabled());
            }
        }

        [Fact]
        public void PaidTheScoreboardsPageFindThePlayerAndFilterToFriendsAndTheSyncStartsAndStops()
        {
            // The licence is set before the GameRun is created, and it is cleared in finally even
            // if an assertion fails.
            Guide.SetPaidLicence(true);
            try
            {
                using (GameRun run = new GameRun("PlayerTagOne"))
                {
                    Scoreboards scoreboards = OpenScoreboards(run);
                    Assert.False(IsLocked(scoreboards));
                    Assert.True(run.Game.IsSyncManagerEnabled());
                    Assert.True(run.Game.GetSyncManager().IsEnabled());

                    // This adds 30 score entries and 30 friends named "Player 0" to "Player 29".
                    // With the player, the friends filter later counts 31.
                    for (int i = 0; i < 30; i++)
                    {
                        scoreboards.DEBUG_AddOneScoreEntry(i);
                        run.Game.GetSignedInGamer().Friends.Add(new FriendGamer("Player " + i));
                    }
                    scoreboards.AddScoreToList();
                    // Down moves from page 0 to page 1.
                    run.Tap(Buttons.DPadDown);
                    Assert.Equal(1, GameRun.Field<int>(scoreboards, "mCurrentScoreboardPage"));

                    // X jumps to the player's page, which is 2. Filling that page with 13 rows
                    // must include "PlayerTagOne"; the fill and the assertion read the same page
                    // field.
                    run.Tap(Buttons.X);
                    TopScoreEntry[] page = new TopScoreEntry[13];
                    run.Game.GetScores().fillPageFromFullList(0, GameRun.Field<int>(scoreboards, "mCurrentScoreboardPage"), page);
                    Assert.Equal(2, GameRun.Field<int>(scoreboards, "mCurrentScoreboardPage"));
                    Assert.Contains(page, entry => entry != null && entry.Gamertag == "PlayerTagOne");

                    // The second X turns on the friends filter, which keeps 31 entries: the 30
                    // friends plus the player. After Down, the first friend row has rank 14,
                    // because the second page starts after 13 rows (13 + 1).
                    run.Tap(Buttons.X);
                    Assert.Equal(31, run.Game.GetScores().getFilteredListSize(0, run.Game.GetSignedInGamer()));
                    run.Tap(Buttons.DPadDown);
                    Assert.Equal(14, GameRun.Field<TopScoreEntry[]>(scoreboards, "mFriendsList")[0].RankAtLastPageFill);

                    // B leaves the scoreboards. After quitting to press start, the sync manager
                    // must be off both as the game reports it and on the object itself.
                    run.Tap(Buttons.B);
                    run.QuitToPressStart();
                    Assert.False(run.Game.IsSyncManagerEnabled());
                    Assert.False(run.Game.GetSyncManager().IsEnabled());
                }
            }
            finally
            {
                Guide.SetPaidLicence(false);
            }
        }

        [Fact]
        public void ScoreListsKeepOneEntryPerGamertagInAnswerOrderAndSaveThemAll()
        {
            TopScoreListContainer scores = new TopScoreListContainer(1, 5000);
            // "Few" is added twice, and the later "0000" entry replaces the first, so one entry
            // remains per gamertag. Adding entries makes the container need saving, and saving
            // clears that flag.
            scores.addEntry(0, new TopScoreEntry("Few", "2100"), null);
            scores.addEntry(0, new TopScoreEntry("Many", "2323"), null);
            scores.addEntry(0, new TopScoreEntry("Few", "0000"), null);
            Assert.True(scores.LIST_CONTAINER_DoesGameNeedToSaveScores());

            MemoryStream stream = new MemoryStream();
            scores.save(new BinaryWriter(stream));
            Assert.False(scores.LIST_CONTAINER_DoesGameNeedToSaveScores());
            stream.Position = 0;
            // The loaded page lists "Many" and then "Few", at rank 2. The third slot of the 3-row
            // page stays null because only two entries exist, and an unknown gamertag reads back
            // as an empty string.
            TopScoreListContainer loaded = new TopScoreListContainer(new BinaryReader(stream), 0, 0);

            TopScoreEntry[] page = new TopScoreEntry[3];
            loaded.fillPageFromFullList(0, 0, page);
            Assert.Equal(new[] { "Many", "Few" }, new[] { page[0].Gamertag, page[1].Gamertag });
            Assert.Equal("0000", loaded.getQuestionsInfoFromGamertag(0, "Few"));
            Assert.Equal(2, page[1].RankAtLastPageFill);
            Assert.Null(page[2]);
            Assert.Equal("", loaded.getQuestionsInfoFromGamertag(0, "Nobody"));
        }
    }
}
