/*
 * Keeps the questions read from a text file, each with a display state, and the subset of question
 * indices still available to ask. Initialize reads the file; BuildQuestionsAvailable then restores
 * the signed-in player's saved states and fills the available list, which GetNextRandomQuestion
 * draws from and SetQuestionToDone shrinks. States are saved as one digit per question in file
 * order, so a question's position among the kept lines is its identity across saves.
 * CompressQuestionInfo and DecompressQuestionInfo convert that digit string to and from run-length
 * lines. The same digits are counted to award answer milestones, and a separate path opens the
 * on-screen keyboard for submitting a question.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using EasyStorage;
using System.IO;
using System.Collections.Generic;

namespace AskMyAvatar
{
    /// <summary>
    /// All of the avatars ask questions. Some of them yes, some of them no. Even if you answer "no" for a question, that question will not be asked again. 
    /// </summary>
    public class QuestionManager
    {
        #region Structs/Enums
        /// <summary>
        /// One loaded question, holding its text and its current state; because it is a struct, a
        /// copy read from mQuestions must be stored back for changes to last.
        /// </summary>
        public struct tQuestionsInfo
        {
            public string mMessage;
            public eQuestionState mState;
            public void Init()
            {
                mMessage = "";
                mState = QuestionManager.eQuestionState.QUESTION_STATE__NOT_DISPLAYED;
            }
        }

        /// <summary>
        /// The numeric values 0 to 3 are the digits written to the saved state string, so
        /// reordering these members would change what saved digits mean.
        /// </summary>
        public enum eQuestionState
        {
            QUESTION_STATE__NOT_DISPLAYED,
            QUESTION_STATE__DISPLAYED,
            QUESTION_STATE__RESPONSE_YES,
            QUESTION_STATE__RESPONSE_NO,
        }
        #endregion
        private AskMyAvatarGame askmyavatar_game;
        /// <summary>
        /// The argument is only the initial capacity; the list grows beyond Globals.MAX_QUESTIONS
        /// if the file holds more lines.
        /// </summary>
        public List<tQuestionsInfo> mQuestions = new List<tQuestionsInfo>(Globals.MAX_QUESTIONS);
        /// <summary>
        /// Indices into mQuestions that may still be asked; removing an index here leaves
        /// mQuestions unchanged.
        /// </summary>
        public List<int> mQuestionsAvailable = new List<int>(Globals.MAX_QUESTIONS);

        public const string QUESTIONS_FOLDER_NAME = "Questions";
        private const string QUESTIONS_FILE_NAME = "default_questions.txt";
        /// <summary>
        /// Built in Initialize from the application's base directory, the content root, the
        /// Questions folder and the file name.
        /// </summary>
        private string DEFINITIONS_FULL_PATH;

        private static string[] mIntros = { "Hey", "Hey there", "Hi", "Hi there", "Hello", "Howdy" };

        #region Properties
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }
        #endregion

        /// <summary>
        /// Set when the file cannot be read, or when no questions remain available.
        /// </summary>
        public bool mNoMoreQuestionsToView = false;

        private IAsyncResult mVirtualKeyboardEntryResult;
        private bool mTextEntryComplete;
        private string mTextEntered;

        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            this.AskMyAvatarGame = askmyavatar;
            DEFINITIONS_FULL_PATH = Path.Combine(AppContext.BaseDirectory, AskMyAvatarGame.CONTENT_ROOT_DIRECTORY, QUESTIONS_FOLDER_NAME, QUESTIONS_FILE_NAME);
            mNoMoreQuestionsToView = false;
            mVirtualKeyboardEntryResult = null;
            mTextEntryComplete = false;
            mTextEntered = "";

            LoadContent();
        }

        public void LoadContent()
        {
            // load the text to display on the questions from a questions file
            bool result = ParseQuestions();
            if (!result)
            {
                mNoMoreQuestionsToView = true;
            }
        }

        /// <summary>
        /// Drops both lists, and Initialize does not recreate them, so this manager cannot load or
        /// hand out questions again afterwards.
        /// </summary>
        public void UnloadContent()
        {
            mQuestions = null;
            mQuestionsAvailable = null;
        }

        /// <summary>
        /// returns the next question that we shouldn't have displayed before
        /// </summary>
        public string GetNextRandomQuestion(out int question_index, int avatar_index)
        {
            // select random question from available question list
            int rand = RNG.GetRandomInt(0, mQuestionsAvailable.Count - 1);
            // Expects BuildQuestionsAvailable to have filled mQuestionsAvailable. The chosen
            // question is marked displayed at once but stays in the available list until
            // SetQuestionToDone removes it.
            question_index = mQuestionsAvailable[rand];
            SetQuestionState(question_index, eQuestionState.QUESTION_STATE__DISPLAYED);

            return BuildQuestionMessage(question_index, true);
        }

        /// <summary>
        /// returns the message based on the question index passed in
        /// </summary>
        public string GetQuestionFromIndex(int question_index, bool with_greeting_text)
        {
            if (question_index < 0 ||
                question_index >= mQuestions.Count)
            {
                return "";
            }
            return BuildQuestionMessage(question_index, with_greeting_text);
        }

        /// <summary>
        /// Closes out an avatar's answered question: resets that avatar's message timers, closes
        /// the stats and avatar dialogs and the hot square, removes the question from the pool,
        /// restores the camera and checks for milestones.
        /// </summary>
        public void SetQuestionToDone(int avatar_index, GameTime game_time)
        {
            AvatarManagerBase.tAvatarInfo temp_avatar_info = this.AskMyAvatarGame.mAvatarManager.mAvatars[avatar_index];

            int question_index = temp_avatar_info.mQuestionIndex;
            temp_avatar_info.mTimeUntilMessageDisplay = TimeSpan.FromSeconds(Globals.NUM_SECONDS_UNTIL_AVATAR_CAN_DISPLAY_MESSAGE_AGAIN);
            temp_avatar_info.mTimeForNewMessageTimer = TimeSpan.Zero;
            this.AskMyAvatarGame.mAvatarManager.mAvatars[avatar_index] = temp_avatar_info;

            this.AskMyAvatarGame.DisableStatsDialog();
            this.AskMyAvatarGame.DisableAvatarDialog();
            this.AskMyAvatarGame.mPlayField.DisableHotSquare();

            // List.Remove deletes the first entry equal to question_index, not the entry at that
            // position; once the pool is empty, the manager reports that there are no more
            // questions.
            mQuestionsAvailable.Remove(question_index);
            if (mQuestionsAvailable.Count == 0)
            {
                mNoMoreQuestionsToView = true;
            }

            // Reset the camera
            this.AskMyAvatarGame.mPlayField.ShowObjectThatWeHidDuringQuestion();
            this.AskMyAvatarGame.SetCameraFOVToReach_IN_GAME(game_time);

            // show achievements if the user has enough questions answered
            ShowAchievement();
        }

        /// <summary>
        /// Counts answered questions in the signed-in player's score-list entry, not in mQuestions,
        /// and at a milestone plays a sound, shows a congratulation and saves the scores.
        /// </summary>
        private void ShowAchievement()
        {
            if (!this.AskMyAvatarGame.IsUserSignedInToLive())
            {
                return;
            }

            // Fills a one-element array; if it stays null, the count remains 0 and no milestone
            // fires.
            TopScoreEntry[] entry_list = new TopScoreEntry[1];
            this.AskMyAvatarGame.GetScores().fillPageThatContainsGamertagFromFilteredList(0, entry_list, this.AskMyAvatarGame.GetSignedInGamer());

            int num_questions_answered = 0;
            if (entry_list[0] != null)
            {
                string questions_info = entry_list[0].QuestionsInfo;
                for (int question_index = 0; question_index < questions_info.Length; question_index++)
                {
                    eQuestionState state = GetQuestionState(questions_info, question_index);
                    if (state == eQuestionState.QUESTION_STATE__RESPONSE_YES ||
                        state == eQuestionState.QUESTION_STATE__RESPONSE_NO)
                    {
                        num_questions_answered++;
                    }
                }
            }

            // Only exact counts trigger: going from 9 to 10 answers shows the message once, and 11
            // answers shows nothing.
            switch (num_questions_answered)
            {
                case 10:
                case 25:
                case 50:
                case 100:
                case 250:
                case 500:
                    this.AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_MilestoneAchieved, this.AskMyAvatarGame.GetAudioCameraObject());
                    this.AskMyAvatarGame.EnableMessageDialog("You've answered\n" + num_questions_answered + " questions!", "CONGRATS!");
                    this.AskMyAvatarGame.mAvatarDialog.mQuestionsAnswered = 0; // set this to 0 so that our scores get saved next time
                    this.AskMyAvatarGame.SaveScore();

                    break;
            }
        }

        /// <summary>
        /// Based on the question index, we figure out the info for the question
        /// </summary>
        private string BuildQuestionMessage(int question_index, bool with_greeting_text)
        {
            // With a greeting, a random intro ending in ",\n" becomes its own line, and the
            // gamertag is added only when a random float from 0 to 1 falls below 0.1; for example,
            // "Hi,\n" followed by the question. The text is then wrapped to
            // Globals.MAX_WITDH_FOR_WORD_WRAPPING using the dialog's message font.
            string question_text_line = "";

            string intro = "";
            int rand_intro = RNG.GetRandomInt(0, mIntros.Length - 1);
            if (with_greeting_text) // show a message with the gamertag
            {
                if (RNG.GetRandomFloat(0.0f, 1.0f) < 0.1f)
                {
                    intro = mIntros[rand_intro] + " " + this.AskMyAvatarGame.GetSignedInGamerTag() + ",\n";
                }
                else
                {
                    intro = mIntros[rand_intro] + ",\n";
                }
            }
            question_text_line = intro + mQuestions[question_index].mMessage;
            // If wrapping throws, an empty string is returned and the dialog shows no text.
            try
            {
                question_text_line = WordWrapper.WordWrap(question_text_line, Globals.MAX_WITDH_FOR_WORD_WRAPPING, this.AskMyAvatarGame.mAvatarDialog.mMessageFont);
            }
            catch
            {
                question_text_line = "";
            }

            return question_text_line;
        }

        #region Question State

        /// <summary>
        /// A List&lt;T&gt; indexer returns a copy of the struct, so the state is set on a local
        /// copy that is then stored back; assigning mState on mQuestions[question_index] directly
        /// does not compile.
        /// </summary>
        public void SetQuestionState(int question_index, QuestionManager.eQuestionState state)
        {
            QuestionManager.tQuestionsInfo temp_struct = mQuestions[question_index];
            temp_struct.mState = state;
            mQuestions[question_index] = temp_struct;
        }

        /// <summary>
        /// Reads the digit at question_index; for "0213", index 2 gives 1, which is DISPLAYED.
        /// Positions past the end count as NOT_DISPLAYED, and any non-digit character makes
        /// int.Parse throw.
        /// </summary>
        public QuestionManager.eQuestionState GetQuestionState(string question_info, int question_index)
        {
            eQuestionState state = QuestionManager.eQuestionState.QUESTION_STATE__NOT_DISPLAYED;
            if (question_index < question_info.Length)
            {
                string new_char = question_info.Substring(question_index, 1);
                int value = int.Parse(new_char);
                state = (eQuestionState)value;
            }
            else
            {
                state = QuestionManager.eQuestionState.QUESTION_STATE__NOT_DISPLAYED;
            }
            return state;
        }
        #endregion

        #region Virtual Keyboard
        /// <summary>
        /// Does nothing while the Guide is already showing; if opening the keyboard throws, entry
        /// is marked complete with no text.
        /// </summary>
        public void PromptForKeyCode()
        {
            if (Guide.IsVisible)
            {
                return;
            }

            // Display the Virtual Keyboard. We can't display both it and the
            // Messagebox at the same time, so we wait until the Messagebox is gone
            // until we display the Virtual Keyboard.
            String title = "Ask My Avatar";
            String descr = "Enter your question!";
            String defaultText = "";

            try
            {
                mVirtualKeyboardEntryResult = Guide.BeginShowKeyboardInput(
                    AskMyAvatarGame.GetPlayerIndex(),
                    title,
                    descr,
                    defaultText,
                    VirtualKeyboardCallback,
                    null);
            }
            catch
            {
                mTextEntryComplete = true;
            }
        }

        // Wait until the Virtual Keyboard is gone. Then get the result and
        // do something with it.
        private void VirtualKeyboardCallback(IAsyncResult result)
        {
            // Ends the request through the stored result rather than the callback's argument. A
            // null value becomes empty text, only non-empty text brings up the thank-you dialog,
            // and entry is marked complete either way.
            if (mVirtualKeyboardEntryResult != null)
            {
                String value = Guide.EndShowKeyboardInput(mVirtualKeyboardEntryResult);
                if (value == null)
                {
                    mTextEntered = "";
                }
                else
                {
                    mTextEntered = value;
                }

                if (mTextEntered != "")
                {
                    AskMyAvatarGame.EnableMessageDialog(
                        "Thanks for your question!\n\n" +
                        "It will be made available to\neveryone once it's approved.", "");
                }
            }

            mTextEntryComplete = true;
        }
        #endregion

        #region Questions Saving/Loading
        private bool ParseQuestions()
        {
            // Returns at once if questions are already loaded, so loading content again does not
            // append duplicates.
            if (mQuestions.Count > 0)
            {
                return true;
            }

            // A missing file returns false, and LoadContent then sets mNoMoreQuestionsToView.
            if (!File.Exists(DEFINITIONS_FULL_PATH))
            {
                Console.WriteLine("{0} does not exist.", DEFINITIONS_FULL_PATH);
                return false;
            }
            using (StreamReader s = File.OpenText(DEFINITIONS_FULL_PATH))
            {
                int index = 0;
                string line = s.ReadLine();
                while (line != null)
                {
                    // Header and empty lines are skipped and take no index; every other line
                    // becomes one question. Inserting or removing a kept line therefore shifts the
                    // saved digit of every later question.
                    if (line.StartsWith("CATEGORY") ||
                        line.StartsWith("VERSION") ||
                        line == "")
                    {
                        line = s.ReadLine();
                        continue;
                    }
                    line = line.Trim();
                    if (line.Contains("\u00A0"))   // remove non-breaking spaces
                    {
                        line = line.Replace("\u00A0", " ");
                    }
                    else if (line.StartsWith("\n"))
                    {
                        line = line.Remove(0);
                    }

                    tQuestionsInfo new_info = new tQuestionsInfo();
                    new_info.Init();
                    new_info.mMessage = line;
                    mQuestions.Add(new_info);

                    index++;

                    line = s.ReadLine();
                }
                s.Close();
            }
            return true;
        }

        public bool BuildQuestionsAvailable()
        {
            // Saved state string for the signed-in gamer; an empty string means there is no saved
            // progress, and every question is reset and made available.
            string questions_info = this.AskMyAvatarGame.GetScores().getQuestionsInfoFromGamertag(0, this.AskMyAvatarGame.GetSignedInGamerTag());

            bool show_questions_that_user_hasnt_seen_first = false;
            if (questions_info != "")
            {
                // A saved string longer than the question list is not applied; all questions are
                // reset and made available instead.
                if (questions_info.Length > mQuestions.Count)
                {
                    show_questions_that_user_hasnt_seen_first = false;
                }
                else
                {
                    show_questions_that_user_hasnt_seen_first = true;
                    // Example: saved "203" with five questions restores YES, NOT_DISPLAYED and NO;
                    // index 1 and the new indices 3 and 4 enter the pool, subject to the
                    // placeholder and word filters. Indices are appended to mQuestionsAvailable as
                    // it stands.
                    for (int index = 0; index < questions_info.Length; index++)
                    {
                        QuestionManager.eQuestionState state = GetQuestionState(questions_info, index);
                        SetQuestionState(index, state);
                        if (state == eQuestionState.QUESTION_STATE__NOT_DISPLAYED)
                        {
                            AddQuestionToAvailableList(index);
                        }
                    }
                    for (int index = questions_info.Length; index < mQuestions.Count; index++)
                    {
                        SetQuestionState(index, eQuestionState.QUESTION_STATE__NOT_DISPLAYED);
                        AddQuestionToAvailableList(index);
                    }
                }
            }
            if (!show_questions_that_user_hasnt_seen_first)
            {
                ResetAndMakeAllQuestionsAvailable();
            }

            if (mQuestionsAvailable.Count == 0)
            {
                mNoMoreQuestionsToView = true;
            }
            else
            {
                mNoMoreQuestionsToView = false;
            }

            // True only when saved progress was applied to the question states.
            return show_questions_that_user_hasnt_seen_first;
        }

        private void AddQuestionToAvailableList(int question_index)
        {
            // Lines starting with PLACEHOLDER, and text that ContainsVulgarWord flags, stay in
            // mQuestions, keeping indices aligned with saved digits, but are never offered.
            if (!mQuestions[question_index].mMessage.StartsWith("PLACEHOLDER") &&
                !this.AskMyAvatarGame.ContainsVulgarWord(mQuestions[question_index].mMessage))
            {
                mQuestionsAvailable.Add(question_index);
            }
        }

        /// <summary>
        /// Marks every question unseen, refills the pool through the same filters, then adds and
        /// saves the score so the reset is stored.
        /// </summary>
        public void ResetAndMakeAllQuestionsAvailable()
        {
            mQuestionsAvailable.Clear();
            for (int index = 0; index < mQuestions.Count; index++)
            {
                SetQuestionState(index, eQuestionState.QUESTION_STATE__NOT_DISPLAYED);
                AddQuestionToAvailableList(index);
            }

            this.AskMyAvatarGame.AddScoreToList();
            this.AskMyAvatarGame.SaveScore();
            mNoMoreQuestionsToView = false;
        }

        // loop through all the structures in the questions array. For each of the questions, add their states into a string that we could store somewhere
        public string BuildQuestionsInfoToSave()
        {
            // Example: states YES, NOT_DISPLAYED and NO give "203"; each state must stay a single
            // digit for GetQuestionState to read it back by position.
            string questions_info = "";
            for (int question_index = 0; question_index < mQuestions.Count; question_index++)
            {
                int value = (int)mQuestions[question_index].mState;
                questions_info += value.ToString();
            }

            return questions_info;
        }

        /// <summary>
        /// Counts the digits 2 and 3; "0223" gives 3.
        /// </summary>
        public int CalculateNumQuestionsAnswered(string questions_info)
        {
            int num_questions_answered = 0;
            for (int question_index = 0; question_index < questions_info.Length; question_index++)
            {
                eQuestionState state = GetQuestionState(questions_info, question_index);
                if (state == eQuestionState.QUESTION_STATE__RESPONSE_YES ||
                    state == eQuestionState.QUESTION_STATE__RESPONSE_NO)
                {
                    num_questions_answered++;
                }
            }
            return num_questions_answered;
        }

        /// <summary>
        /// Run-length encodes the digit string, writing each run as its digit, its length and a
        /// newline; "0002211" gives "03\n22\n12\n". Any digit other than 0 to 3 is written as 0,
        /// and a non-digit makes int.Parse throw.
        /// </summary>
        public string CompressQuestionInfo(string questions_info)
        {
            string compressed_questions_info = "";
            char cur_char = Char.MinValue;
            int num_index;
            int i;
            for (num_index = 0; num_index < questions_info.Length; num_index++)
            {
                cur_char = questions_info[num_index];

                int num_chars = 1;
                for (i = num_index + 1; i < questions_info.Length; i++)
                {
                    if (questions_info[i] != cur_char)
                    {
                        break;
                    }
                    num_chars++;
                }

                string new_char = questions_info.Substring(num_index, 1);
                int value = int.Parse(new_char);
                if (value != (int)QuestionManager.eQuestionState.QUESTION_STATE__NOT_DISPLAYED &&
                    value != (int)QuestionManager.eQuestionState.QUESTION_STATE__DISPLAYED &&
                    value != (int)QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_YES &&
                    value != (int)QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_NO)
                {
                    value = 0;
                }
                compressed_questions_info += value + num_chars.ToString() + "\n";
                // Jumps to the last character of the run, so the loop's increment lands on the
                // next run; after the final run, i equals the length and the loop ends.
                num_index = i - 1;
            }

            return compressed_questions_info;
        }

        /// <summary>
        /// Reverses CompressQuestionInfo: "03\n22\n" gives "00022".
        /// </summary>
        public string DecompressQuestionInfo(string compressed_questions_info)
        {
            string questions_info = "";

            long num_items = 0;
            int pos = 0;
            // Counts newlines so that only lines ending in '\n' are decoded; text after the last
            // newline, including the empty piece Split leaves there, is ignored.
            while ((pos = compressed_questions_info.IndexOf('\n', pos)) != -1)
            {
                num_items++;
                pos++;
            }

            // Carriage returns are removed so that input with CRLF line endings decodes the same
            // way.
            string[] compressed_lines = compressed_questions_info.Replace("\r", "").Split('\n');
            for (int total_line_entries_index = 0; total_line_entries_index < num_items; total_line_entries_index++)
            {
                // The first character is the state, and an unknown digit becomes 0; the rest of
                // the line is the run length, so "312" means twelve 3s.
                string state = compressed_lines[total_line_entries_index][0].ToString();
                int value = int.Parse(state);
                if (value != (int)QuestionManager.eQuestionState.QUESTION_STATE__NOT_DISPLAYED &&
                    value != (int)QuestionManager.eQuestionState.QUESTION_STATE__DISPLAYED &&
                    value != (int)QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_YES &&
                    value != (int)QuestionManager.eQuestionState.QUESTION_STATE__RESPONSE_NO)
                {
                    state = ((int)QuestionManager.eQuestionState.QUESTION_STATE__NOT_DISPLAYED).ToString();
                }

                string string_num_entries = compressed_lines[total_line_entries_index];
                string_num_entries = string_num_entries.Remove(0, 1);
                int num_items_to_put_in_list = int.Parse(string_num_entries);
                for (int num_items_index = 0; num_items_index < num_items_to_put_in_list; num_items_index++)
                {
                    questions_info += state;
                }
            }

            return questions_info;
        }
        #endregion
    }
}
