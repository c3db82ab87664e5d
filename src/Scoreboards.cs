/*
 * Runs a paged high-score screen over one list of entries held in a TopScoreListContainer. Each
 * frame, Update reads keyboard and pad input to page through the list, cycle the Global, Find Me
 * and Friends filters, or leave the screen. DrawText renders the board texture, the current page's
 * rows, the filter label and the online status overlays. Initialize must run before anything else,
 * because Reset and the loaders call into the game object, and LoadContent must run before
 * drawing, because row and column layout comes from the loaded texture's size. Page number, filter
 * state and the cached friends page are shared between input handling and drawing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using System.Globalization;

namespace AskMyAvatar
{
    /// <summary>
    /// Implements IAudioEmitter only through the Position, Forward, Up and Velocity properties; the
    /// cues it plays use the game's audio camera object instead.
    /// </summary>
    public class Scoreboards : IAudioEmitter
    {
        /// <summary>
        /// Rows per page; every page count and page array in this class is sized from this value.
        /// </summary>
        private const int MAX_SCORE_ENTRIES_IN_LARGE_VIEW = 13;
        /// <summary>
        /// Lower and upper alpha bounds that the pulsing online message bounces between, on the
        /// 0–255 byte scale used by Color.A.
        /// </summary>
        private const float MIN_TRANSPARENCY = 75.0f;
        private const float MAX_TRANSPARENCY = 255.0f;
        // close box
        private const float CLOSE_BOX_X = 0.92f;
        private const float CLOSE_BOX_Y = 0.26f;
        // scoreboards
        private const float SCOREBOARD_TEXT_POS_Y = 0.38f;
        private const float SCOREBOARD_PLACE_POS_X  = 0.025f;
        private const float SCOREBOARD_GAMERTAG_POS_X = 0.100f;
        private const float SCOREBOARD_QUESIONS_ANSWERED_POS_X = 0.38f;
        private const float SCOREBOARD_QUESIONS_INFO_POS_X = 0.965f;
        private const float SCOREBOARD_FILTER_TEXT_POS_X = 0.915f;
        private const float SCOREBOARD_FILTER_TEXT_POS_Y = 0.08f;
        private const float SCOREBOARD_HEADER_POS_Y = 0.337f;
        private const float SCOREBOARD_HEADER_DEBUG_LINE_X = 0.025f;
        private const float SCOREBOARD_HEADER_DEBUG_LINE_Y = 0.215f;
        /// <summary>
        /// Pixel offset added to the header line's start X in standard definition; the hi-def case
        /// uses the field SCOREBOARD_HEADER_DEBUG_LINE_LEN_HI_DEF as an absolute end X instead.
        /// </summary>
        private const int SCOREBOARD_HEADER_DEBUG_LINE_LEN = 833;
        // lock message
        private const float LOCK_MESSAGE_X = 0.625f;
        private const float LOCK_MESSAGE_LINE1_Y = 0.5f;
        private const float LOCK_MESSAGE_LINE2_Y = 0.54f;
        // background message
        private const float BACKGROUND_SCALE = 15f;
        private const byte BACKGROUND_TRANSPARENCY = 220;
        private const int BACKGROUND_POS_X = 375;
        private const int BACKGROUND_POS_Y = 245;
        // debug message
        private const float DEBUG_ONLINE_MESSAGE_POS_X = 0.02f;
        private const float DEBUG_ONLINE_MESSAGE_POS_Y = 0.02f;
        // normal message
        private const float ONLINE_MESSAGE_POS_X = 0.57f;
        private const float ONLINE_MESSAGE_POS_Y = 0.273f;
        private const float DEBUG_ONLINE_MESSAGE_DETAILS_POS_X = 0.02f;
        private const float DEBUG_ONLINE_MESSAGE_DETAILS_POS_Y = 0.27f;

        /// <summary>
        /// ChangeFilter steps through the first three values by explicit comparisons, not by
        /// ordinal arithmetic, so Count never becomes a filter state there.
        /// </summary>
        public enum FilterActions
        {
            SCOREBOARD_FILTER_EVERYONE = 0,
            SCOREBOARD_FILTER_FIND_ME,
            SCOREBOARD_FILTER_FRIENDS,
            Count
        }

        private AskMyAvatarGame askmyavatar_game = null;
        /// <summary>
        /// Emitter state reported through IAudioEmitter; nothing in this class changes it except
        /// the property setters.
        /// </summary>
        private Vector3 position = Vector3.Zero;
        private Vector3 forward = -Vector3.UnitZ;
        private Vector3 up = Vector3.Up;
        private Vector3 velocity = Vector3.Zero;

        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 Forward
        {
            get { return forward; }
            set { forward = value; }
        }

        public Vector3 Up
        {
            get { return up; }
            set { up = value; }
        }

        public Vector3 Velocity
        {
            get { return velocity; }
            protected set { velocity = value; }
        }

        /// <summary>
        /// Current filter, read by paging, drawing and RefreshLists; Reset and ExitLargeScoreboards
        /// return it to Everyone.
        /// </summary>
        private Scoreboards.FilterActions mFilterState = Scoreboards.FilterActions.SCOREBOARD_FILTER_EVERYONE;
        /// <summary>
        /// Null until one of the CreateScores overloads runs; IsScoreboardLocked treats null as
        /// locked, so nothing reads rows before creation.
        /// </summary>
        public TopScoreListContainer mScores = null;
        /// <summary>
        /// Cached Friends page, filled once by DrawScoreboards and reused while
        /// mAlreadyFilledInFriendsList stays true.
        /// </summary>
        private TopScoreEntry[] mFriendsList = new TopScoreEntry[MAX_SCORE_ENTRIES_IN_LARGE_VIEW];
        // dynamically sized
        private int LINE_INTERVALS = 22;
        /// <summary>
        /// Reset recomputes this from its default of 384, adding one page when the configured entry
        /// count divided by 13 exceeds 384.
        /// </summary>
        private int MAX_VIEWABLE_PAGES = 384;
        private int mCurrentScoreboardPage = 0;
        /// <summary>
        /// Cleared on every page change and on every draw outside the Friends filter, so returning
        /// to Friends or paging within it forces a fresh query.
        /// </summary>
        private bool mAlreadyFilledInFriendsList = false;
        /// <summary>
        /// Signed step added to the online message alpha each draw; its sign flips at either alpha
        /// bound, and Reset does not restore it.
        /// </summary>
        private float mONLINE_INFO_TRANSPARENCY_SPEED = 10f;
        private float mOnlineInfoTransparency = 0;
        private float SCOREBOARD_TEXTURE_POS_X = 0.28f;
        private float SCOREBOARD_TEXTURE_POS_Y = 0.25f;
        /// <summary>
        /// Scaled on-screen size of the scoreboard texture, set by SetVarsBasedOnResolution and
        /// used for every column and row position.
        /// </summary>
        private int mTextureWidth = 0;
        private int mTextureHeight = 0;
        /// <summary>
        /// Pixel X end point of the header line in hi-def mode, applied as an absolute coordinate.
        /// </summary>
        private float SCOREBOARD_FILTER_POS_X = 630.0f;
        private int SCOREBOARD_HEADER_DEBUG_LINE_LEN_HI_DEF = 1820;
        private Texture2D mScoreboardTexture = null;
        private Texture2D mFadeToBlackTexture = null;

        /// <summary>
        /// Stores the game object before Reset, because Reset calls into it.
        /// </summary>
        public void Initialize(AskMyAvatar.AskMyAvatarGame askmyavatar)
        {
            AskMyAvatarGame = askmyavatar;
            Reset();
        }

        /// <summary>
        /// Picks row spacing of 22 pixels, or 32 when hi-def text assets are used, and scales the
        /// texture size through the game's resolution helpers. It reads mScoreboardTexture's Width
        /// and Height, so it must run after the texture load.
        /// </summary>
        private void SetVarsBasedOnResolution()
        {
            LINE_INTERVALS = 22;
            if (AskMyAvatarGame.ShouldUseHiDefAssets_ForText())
            {
                LINE_INTERVALS = 32;
            }

            int texture_height = AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mScoreboardTexture.Height);

            int texture_width = AskMyAvatarGame.CalculateWidthBasedOnResolution_ForHighResTextures(mScoreboardTexture.Width);
            mTextureWidth = texture_width;
            mTextureHeight = texture_height;
        }

        public void LoadContent()
        {
            LoadScoreboardsBasedOnResolution();
        }

        /// <summary>
        /// Loads the texture before SetVarsBasedOnResolution so its dimensions are available;
        /// VideoResolutionChanged reuses this path to recompute the layout for a new resolution.
        /// </summary>
        private void LoadScoreboardsBasedOnResolution()
        {
            AskMyAvatarGame.JustLoadObjectProperly(ref mScoreboardTexture, "Textures/Scoreboards/TitleScreenHighScores");
            mFadeToBlackTexture = AskMyAvatarGame.GetFadeToBlackTexture();

            SetVarsBasedOnResolution();
        }

        public void VideoResolutionChanged()
        {
            LoadScoreboardsBasedOnResolution();
        }



        /// <summary>
        /// Disposes both textures and nulls the fields, so repeated calls skip the dispose;
        /// LoadContent must run again before the next draw.
        /// </summary>
        public void UnloadContent()
        {
            if (mScoreboardTexture != null)
            {
                mScoreboardTexture.Dispose();
                mScoreboardTexture = null;
            }
            if (mFadeToBlackTexture != null)
            {
                mFadeToBlackTexture.Dispose();
                mFadeToBlackTexture = null;
            }
        }

        /// <summary>
        /// Returns to the Global filter, restarts the alpha pulse at 0, and clears the friends
        /// cache. It does not reset mCurrentScoreboardPage.
        /// </summary>
        public void Reset()
        {
            mFilterState = FilterActions.SCOREBOARD_FILTER_EVERYONE;
            mAlreadyFilledInFriendsList = false;
            mOnlineInfoTransparency = 0;
            MAX_VIEWABLE_PAGES = 384;
            // The float division keeps the fractional part, so the comparison is true only when
            // the entry count needs more than 384 full pages of 13 rows.
            if ((float)Globals.MAX_SCOREBOARD_ENTRIES_COUNT_PER_GAME_MODE / MAX_SCORE_ENTRIES_IN_LARGE_VIEW > MAX_VIEWABLE_PAGES)
                MAX_VIEWABLE_PAGES++;
            AskMyAvatarGame.Determine_IsPlayerAllowedToSeeDetailedOnlineInfo();
        }

        /// <summary>
        /// Returns true while the screen should stay open and false once the Back input is handled.
        /// </summary>
        public bool Update(GameTime game_time)
        {
            return ProcessInput(game_time);
        }

        /// <summary>
        /// With an existing container, empties list 0 by removing the top entry as many times as
        /// the list held at the start, and keeps the same object. Otherwise it creates a container
        /// with one list, sized to the per-mode entry maximum.
        /// </summary>
        public void CreateScores()
        {
            if (mScores != null)
            {
                // clear all lists
                int num_entries = mScores.getFullListSize(0);
                // The count is read once before the loop, so shrinking the list during removal
                // does not change how many removals happen.
                for (int i = 0; i < num_entries; i++)
                {
                    mScores.removeTopEntry(0);
                }
                return;
            }

            int numLists = 1;

            mScores = new TopScoreListContainer(numLists, Globals.MAX_SCOREBOARD_ENTRIES_COUNT_PER_GAME_MODE);
        }

        /// <summary>
        /// Replaces any existing container with one read from the stream; the version numbers go
        /// straight to the container's reader constructor.
        /// </summary>
        public void CreateScores(System.IO.BinaryReader reader, int major_version, int minor_version)
        {
            mScores = new TopScoreListContainer(reader, major_version, minor_version);
        }

        /// <summary>
        /// Same clearing loop as CreateScores but without a null check, so mScores must already
        /// exist.
        /// </summary>
        public void ClearScores()
        {
            // clear all lists
            int num_entries = mScores.getFullListSize(0);
            for (int i = 0; i < num_entries; i++)
            {
                mScores.removeTopEntry(0);
            }
        }

        /// <summary>
        /// Saves the container, then recomputes the Find Me page, because a save can follow a
        /// change to the rows.
        /// </summary>
        public void SaveScores(System.IO.BinaryWriter writer)
        {
            mScores.save(writer);

            RefreshLists();
        }
        public TopScoreListContainer GetScores()
        {
            return mScores;
        }

        /// <summary>
        /// Does nothing unless the player is signed in to Live. Otherwise it records the signed-in
        /// gamertag with the question manager's saved answer string in list 0, passing the sync
        /// manager to the container.
        /// </summary>
        public void AddScoreToList()
        {
            if (!AskMyAvatarGame.IsUserSignedInToLive())
                return;

            int listIndex = 0;

            TopScoreEntry entry = new TopScoreEntry(AskMyAvatarGame.GetSignedInGamerTag(), AskMyAvatarGame.mPlayField.mQuestionManager.BuildQuestionsInfoToSave());

            mScores.addEntry(listIndex, entry, AskMyAvatarGame.GetSyncManager());
        }
        public void AddScoreToList(int listIndex, TopScoreEntry entry)
        {
            mScores.addEntry(listIndex, entry, AskMyAvatarGame.GetSyncManager());
        }

        // debug
        private float DEBUG_GetRandomCurrentRevenue()
        {
            float min_cash = 1500f;
            float max_cash = 150000f;
            float my_current_cash = RNG.GetRandomFloat(min_cash, max_cash);

            my_current_cash = (int)my_current_cash;
            float rand = RNG.GetRandomFloat(0f, 1.0f);
            if (rand <= 0.25)
                my_current_cash += 0.25f;
            else if (rand <= 0.50)
                my_current_cash += 0.50f;
            else if (rand <= 0.75)
                my_current_cash += 0.75f;

            return my_current_cash;
        }

        private float DEBUG_GetRandomBestRevenue()
        {
            float min_cash = 15000f;
            float max_cash = 1500000f;
            float my_best_amount_made = RNG.GetRandomFloat(min_cash, max_cash);

            my_best_amount_made = (int)my_best_amount_made;
            float rand = RNG.GetRandomFloat(0f, 1.0f);
            if (rand <= 0.25)
                my_best_amount_made += 0.25f;
            else if (rand <= 0.50)
                my_best_amount_made += 0.50f;
            else if (rand <= 0.75)
                my_best_amount_made += 0.75f;

            return my_best_amount_made;
        }

        private string DEBUG_GetRandomDate()
        {
            return "";
        }

        /// <summary>
        /// Fills list 0 with one generated entry per allowed slot, named Player 0 upward, then asks
        /// the game to save the scores.
        /// </summary>
        public void DEBUG_PopulateRandomScoreEntries()
        {
            for (int c = 0; c < 1; c++)
            {
                for (int i = 0; i < Globals.MAX_SCOREBOARD_ENTRIES_COUNT_PER_GAME_MODE; i++)
                {
                    DEBUG_AddOneScoreEntry(i);
                }
            }

            AskMyAvatarGame.SaveScore();
        }
        /// <summary>
        /// Builds a gamertag of "Player " plus the number, formatted with the invariant culture so
        /// it reads the same in any locale, and an answer string of Globals.MAX_QUESTIONS digits.
        /// </summary>
        public void DEBUG_AddOneScoreEntry(int random_gamer_tag_number)
        {
            int listIndex = 0;
            string random_gamer_tag = "Player " + random_gamer_tag_number.ToString(System.Globalization.CultureInfo.InvariantCulture);

            string answers = "";
            int num_chars = Globals.MAX_QUESTIONS;

            for (int i = 0; i < num_chars; i++)
            {
                int answer = 0;

                // Each quarter of the random range maps to one digit: below 0.25 gives 1, below
                // 0.5 gives 0, below 0.75 gives 3, and the rest gives 2; e.g. a draw of 0.6
                // appends "3".
                float rand = RNG.GetRandomFloat(0.0f, 1.0f);
                if (rand < 0.25f)
                {
                    answer = 1;
                }
                else if (rand < 0.50f)
                {
                    answer = 0;
                }
                else if (rand < 0.75f)
                {
                    answer = 3;
                }
                else
                {
                    answer = 2;
                }

                answers = answers + answer.ToString();
            }

            TopScoreEntry entry = new TopScoreEntry(random_gamer_tag, answers);
            mScores.addEntry(listIndex, entry, AskMyAvatarGame.GetSyncManager());
        }

        /// <summary>
        /// Opens the guide's compose-message screen with the game's invite text only for a
        /// full-game player who is signed in to Live and whose communication privilege is not
        /// Blocked; the recipient list passed is null.
        /// </summary>
        public void DEBUG_ShowGameInvite()
        {
            // Display a single invitation.

            if (!AskMyAvatarGame.IsTrialMode())
            {
                SignedInGamer gamer = AskMyAvatarGame.GetSignedInGamer();

                if (gamer != null)
                {
                    if (gamer.IsSignedInToLive && gamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked)
                    {
                        IEnumerable<Gamer> list = null;
                        Guide.ShowComposeMessage(AskMyAvatarGame.GetPlayerIndex(), AskMyAvatarGame.GAME_INVITE_MESSAGE, list);
                    }
                }
            }
        }

        /// <summary>
        /// Counts pages with rows: the full list size for Global and Find Me, the friends-filtered
        /// size for Friends, and zero if the player is not signed in under Friends.
        /// </summary>
        private int GetTotalNumPagesWithData(int listIndex_gameMode)
        {
            int numEntries = MAX_VIEWABLE_PAGES; ;
            if (mFilterState != FilterActions.SCOREBOARD_FILTER_FRIENDS)
            {
                numEntries = mScores.getFullListSize(listIndex_gameMode);
            }
            else
            {
                if (AskMyAvatarGame.IsUserSignedInToLive())
                    numEntries = mScores.getFilteredListSize(listIndex_gameMode, AskMyAvatarGame.GetSignedInGamer());
                else
                    numEntries = 0;
            }
            // Ceiling division by 13: 27 entries gives 27 / 13 = 2, and 27 / 13.0 ≈ 2.08 > 2, so
            // the result is 3 pages. 26 entries gives exactly 2.
            int totalEntries = numEntries / MAX_SCORE_ENTRIES_IN_LARGE_VIEW;
            if (((float)numEntries / (float)MAX_SCORE_ENTRIES_IN_LARGE_VIEW) > totalEntries)
                totalEntries++;
            return totalEntries;
        }

        // scoreboard
        private void ShowNextPage(int listIndex_gameMode)
        {
            if (IsScoreboardLocked())
                return;

            mCurrentScoreboardPage++;
            mAlreadyFilledInFriendsList = false;

            if (mCurrentScoreboardPage > GetTotalNumPagesWithData(listIndex_gameMode) - 1)
                mCurrentScoreboardPage = 0;

            AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionNavigation, AskMyAvatarGame.GetAudioCameraObject());
        }
        /// <summary>
        /// Steps back one page and wraps from page 0 to the last page with data. When the count is
        /// 0, the wrap sets the page to -1.
        /// </summary>
        private void ShowPreviousPage(int listIndex_gameMode)
        {
            if (IsScoreboardLocked())
                return;

            mCurrentScoreboardPage--;
            mAlreadyFilledInFriendsList = false;

            if (mCurrentScoreboardPage < 0)
                mCurrentScoreboardPage = GetTotalNumPagesWithData(listIndex_gameMode) - 1;

            AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionNavigation, AskMyAvatarGame.GetAudioCameraObject());
        }

        /// <summary>
        /// Cycles Everyone, Find Me, Friends and back to Everyone, always restarting at page 0.
        /// Entering Find Me then jumps straight to the page holding the player's gamertag.
        /// </summary>
        private void ChangeFilter(int listIndex_gameMode)
        {
            if (IsScoreboardLocked())
                return;

            AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());

            if (mFilterState == FilterActions.SCOREBOARD_FILTER_EVERYONE) // GLOBAL
            {
                mFilterState = FilterActions.SCOREBOARD_FILTER_FIND_ME; // FIND ME
            }
            else if (mFilterState == FilterActions.SCOREBOARD_FILTER_FIND_ME) // FIND ME
            {
                mFilterState = FilterActions.SCOREBOARD_FILTER_FRIENDS; // FRIENDS
            }
            else // FRIENDS
            {
                mFilterState = FilterActions.SCOREBOARD_FILTER_EVERYONE; // GLOBAL
            }
            mCurrentScoreboardPage = 0;
            // if were going to find me
            if (mFilterState == FilterActions.SCOREBOARD_FILTER_FIND_ME)
            {
                UpdateFilteredList_FINDME(listIndex_gameMode);
            }
        }

        /// <summary>
        /// Plays the back cue, restores page 0 and the Global filter, and asks the game for a
        /// garbage collection when scores exist.
        /// </summary>
        private void ExitLargeScoreboards()
        {
            AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_BackSelection, AskMyAvatarGame.GetAudioCameraObject());

            mCurrentScoreboardPage = 0;
            mFilterState = FilterActions.SCOREBOARD_FILTER_EVERYONE;
            if (mScores != null)
            {
                AskMyAvatarGame.Request_GarbageCollection();
            }
        }

        /// <summary>
        /// Only the Find Me view depends on where the player's row falls, so that is the only
        /// filter whose page is recomputed; the other filters keep their page.
        /// </summary>
        private void RefreshLists()
        {
            // just refresh the lists that will change,
            // based on what list is selected, refresh that one
            //
            // the only one that needs to be refreshed is find me
            int listIndex = -1;
            if (mFilterState == FilterActions.SCOREBOARD_FILTER_FIND_ME)
                listIndex = 0;

            if (listIndex != -1)
                UpdateFilteredList_FINDME(listIndex); // refresh ME    
        }

        /// <summary>
        /// Uses the container's return value as the page number containing the signed-in gamertag;
        /// the filled page array is discarded here, since DrawScoreboards refills it. If the player
        /// has no row, it jumps to the last page with data instead.
        /// </summary>
        private void UpdateFilteredList_FINDME(int listIndex_gameMode)
        {
            int maxEntriesPerPage = MAX_SCORE_ENTRIES_IN_LARGE_VIEW;

            TopScoreEntry[] the_page = new TopScoreEntry[maxEntriesPerPage];

            // Fill the first page
            mCurrentScoreboardPage = mScores.fillPageThatContainsGamertagFromFullList(listIndex_gameMode, the_page, AskMyAvatarGame.GetSignedInGamerTag());

            if (!IsUserInScoreboard(listIndex_gameMode))
                mCurrentScoreboardPage = GetTotalNumPagesWithData(listIndex_gameMode) - 1;
        }
        #region INPUT_LISTENERS
        /// <summary>
        /// While the game is fading to black, input is ignored and the screen stays open.
        /// </summary>
        private bool ProcessInput(GameTime game_time)
        {
            if (AskMyAvatarGame.IsFadingToBlack())
                return true;

            // input
            return ProcessInput_Scoreboards(game_time);
        }
        /// <summary>
        /// The else-if chain handles at most one action per frame, in priority Back, then next
        /// page, then previous page, then filter. Only Back returns false; free-camera debug mode
        /// skips all input and returns true.
        /// </summary>
        private bool ProcessInput_Scoreboards(GameTime game_time)
        {
            bool retval = true;

            if (AskMyAvatarGame.IsDebugMenu_FreeCam())
                return retval;

            int listIndex_gameMode = 0;

            // The pad state is read here because the left-stick helpers take it as an argument,
            // while the key and button helpers query the game.
            GamePadState gamepadState = GamePad.GetState(AskMyAvatarGame.GetPlayerIndex());

            if (AskMyAvatarGame.KeyWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mKey) 
                || AskMyAvatarGame.ButtonWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mButton))
            {
                ExitLargeScoreboards();
                retval = false;
                return retval;
            }
            else if (AskMyAvatarGame.KeyWasJustPressed(Keys.Down) ||
                     AskMyAvatarGame.KeyWasJustPressed(Keys.S) ||
                     AskMyAvatarGame.ButtonWasJustPressed(Buttons.DPadDown) ||
                      AskMyAvatarGame.LeftStickWasJustPushedDown(gamepadState)
                    )
            {
                ShowNextPage(listIndex_gameMode); // next
            }
            else if (AskMyAvatarGame.KeyWasJustPressed(Keys.Up) ||
                     AskMyAvatarGame.KeyWasJustPressed(Keys.W) ||
                     AskMyAvatarGame.ButtonWasJustPressed(Buttons.DPadUp) ||
                     AskMyAvatarGame.LeftStickWasJustPushedUp(gamepadState)
                  )
            {
                ShowPreviousPage(listIndex_gameMode);// prev
            }
            else if (AskMyAvatarGame.KeyWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_FilterScoreboards.mKey) 
                || AskMyAvatarGame.ButtonWasJustPressed(AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_FilterScoreboards.mButton))
            {
                ChangeFilter(listIndex_gameMode);
            }

            retval = true;
            return retval;
        }
        #endregion INPUT_LISTENERS

        /// <summary>
        /// Draw order sets layering: board texture first, then either the rows or the lock message,
        /// then the right-trigger info overlay, and the pulsing online message last on top. Rows
        /// use the 12-point font, or 18-point with hi-def text.
        /// </summary>
        public void DrawText(SpriteBatch sprite_batch)
        {
            SpriteFont font = AskMyAvatarGame.mcFont_12;
            if (AskMyAvatarGame.ShouldUseHiDefAssets_ForText())
                font = AskMyAvatarGame.mcFont_18;

            DrawScoreboardTexture(sprite_batch);
            int listIndex_gameMode = 0;
            if (!IsScoreboardLocked())
                DrawScoreboards(sprite_batch, font, listIndex_gameMode);
            else
            {
                DisplayLockedOutMessage(sprite_batch);
            }

            DisplaySignedInInfo_InMenus(sprite_batch);
            DisplayOnlineSystemMessage(sprite_batch);
        }
        /// <summary>
        /// Locked when scores have not been created, in trial mode, or when the player is not
        /// signed in to Live. Paging, filter changes and row drawing all check this.
        /// </summary>
        private bool IsScoreboardLocked()
        {
            if (mScores == null || AskMyAvatarGame.IsTrialMode())
                return true;

            if (!AskMyAvatarGame.IsUserSignedInToLive())
                return true;

            return false;
        }
        #region SCOREBOARD_TEXT

        /// <summary>
        /// Places the texture's top-left at 28% of screen width and 25% of height; at 1280x720 that
        /// is (358, 180), stretched to the scaled size computed in SetVarsBasedOnResolution.
        /// </summary>
        public void DrawScoreboardTexture(SpriteBatch sprite_batch)
        {
            float pos_x = AskMyAvatarGame.gScreenSize_Width * SCOREBOARD_TEXTURE_POS_X;
            float pos_y = AskMyAvatarGame.gScreenSize_Height * SCOREBOARD_TEXTURE_POS_Y;
            Color color = Color.White;
            sprite_batch.Draw(mScoreboardTexture,
                new Rectangle((int)pos_x,
                              (int)pos_y,
                              mTextureWidth,
                              mTextureHeight),
                              color);
        }

        /// <summary>
        /// True only when the player may see detailed online info and is holding Left Shift or
        /// pressing the left trigger past halfway.
        /// </summary>
        private bool IsAllowedToShowArcadeNames()
        {
            if (!AskMyAvatar.AskMyAvatarGame.Get_IsPlayerAllowedToSeeDetailedOnlineInfo()) return false;

            GamePadState gamepadState = GamePad.GetState(AskMyAvatarGame.GetPlayerIndex());
            if (AskMyAvatarGame.KeyIsDown(Keys.LeftShift) || gamepadState.Triggers.Left > 0.5f)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills a 13-slot page from the container for the current filter, then draws headers, one
        /// row per non-null slot, and the filter label, all positioned from the texture's origin
        /// and scaled size.
        /// </summary>
        public void DrawScoreboards(SpriteBatch sprite_batch, SpriteFont font, int listIndex_gameMode)
        {
            // draw scores table
            if (mScores != null)
            {
                int maxEntriesPerPage = MAX_SCORE_ENTRIES_IN_LARGE_VIEW;

                string questionsInfo = "";
                string gamertag = "";

                string myGamertag = AskMyAvatarGame.GetSignedInGamerTag();

                TopScoreEntry[] the_page = new TopScoreEntry[maxEntriesPerPage];

                Vector2 vec = new Vector2();
                string tmp_str = "";

                Vector2 dims = new Vector2();

                int currentPage = mCurrentScoreboardPage;

                float pos_x = AskMyAvatarGame.gScreenSize_Width * SCOREBOARD_TEXTURE_POS_X;
                float pos_y = AskMyAvatarGame.gScreenSize_Height * SCOREBOARD_TEXTURE_POS_Y;
                
                bool showArcadeScores = IsAllowedToShowArcadeNames();
                {
                    currentPage = mCurrentScoreboardPage;

                    // Only one page of friends, need to requery
                    if (mFilterState == FilterActions.SCOREBOARD_FILTER_FRIENDS)
                    {
                        if (AskMyAvatarGame.IsUserSignedInToLive())
                        {
                            if (!mAlreadyFilledInFriendsList)
                            {
                                mScores.fillPageFromFilteredList(listIndex_gameMode, currentPage, the_page, AskMyAvatarGame.GetSignedInGamer());
                                mFriendsList = the_page;
                                mAlreadyFilledInFriendsList = true;
                            }
                            else
                            {
                                the_page = mFriendsList;
                            }
                        }
                    }
                    else
                    {
                        // Global and Find Me both draw from the full list; Find Me differs only in
                        // its starting page and the yellow highlight.
                        mScores.fillPageFromFullList(listIndex_gameMode, currentPage, the_page);
                        mAlreadyFilledInFriendsList = false;
                    }
                }
                // Columns are the texture's left edge plus a fraction of its width; for a texture
                // at X 358.4 and 1000 wide they fall at 383, 458, 738 and 1323. The fourth column
                // marks a right edge.
                int first_column = (int)(pos_x + mTextureWidth * SCOREBOARD_PLACE_POS_X);
                int second_column = (int)(pos_x + mTextureWidth * SCOREBOARD_GAMERTAG_POS_X);

                int third_column = (int)(pos_x + mTextureWidth * SCOREBOARD_QUESIONS_ANSWERED_POS_X);

                int fourth_column = (int)(pos_x + mTextureWidth * SCOREBOARD_QUESIONS_INFO_POS_X);

                Color text_color = Color.White;
                
                float pos_y_heading = AskMyAvatarGame.gScreenSize_Height * SCOREBOARD_HEADER_POS_Y;
                SpriteFont currFont = AskMyAvatarGame.mcFont_18; // game modes are not lists now
                // headings
                {
                    tmp_str = "GAMERTAG";
                    vec = new Vector2(second_column, pos_y_heading);
                    AskMyAvatarGame.DrawStringWithShadow(sprite_batch, currFont, tmp_str, vec, text_color);

                    tmp_str = "ANSWERED";
                    vec = new Vector2(third_column, pos_y_heading);
                    AskMyAvatarGame.DrawStringWithShadow(sprite_batch, currFont, tmp_str, vec, text_color);


                    tmp_str = "DATA";
                    vec = new Vector2(fourth_column, pos_y_heading);
                    dims = currFont.MeasureString(tmp_str);
                    // Subtracting the measured size right-aligns the text against the fourth
                    // column; the Y component is then restored so only X shifts.
                    vec -= dims;
                    vec.Y = pos_y_heading;
                    AskMyAvatarGame.DrawStringWithShadow(sprite_batch, currFont, tmp_str, vec, text_color);

                    {
                        float texture_pos_x = AskMyAvatarGame.gScreenSize_Width * SCOREBOARD_TEXTURE_POS_X;
                        float texture_pos_y = AskMyAvatarGame.gScreenSize_Height * SCOREBOARD_TEXTURE_POS_Y;

                        // The header line starts at 2.5% of texture width and 21.5% of texture
                        // height from the texture's origin.
                        int line_debug_pos_x = (int)(texture_pos_x + mTextureWidth * SCOREBOARD_HEADER_DEBUG_LINE_X);
                        int line_debug_pos_y = (int)(texture_pos_y + mTextureHeight * SCOREBOARD_HEADER_DEBUG_LINE_Y);

                        Vector2 start_pos = new Vector2(line_debug_pos_x, line_debug_pos_y);
                        Vector2 end_pos = start_pos;
                        // In hi-def mode the end X is set to the absolute value 1820; otherwise it
                        // is the start X plus 833 pixels.
                        if (AskMyAvatarGame.ShouldUseHiDefAssets())
                            end_pos.X = SCOREBOARD_HEADER_DEBUG_LINE_LEN_HI_DEF;
                        else
                            end_pos.X += SCOREBOARD_HEADER_DEBUG_LINE_LEN;

                        DebugLines.DrawLine(sprite_batch, Color.White, start_pos, end_pos);
                    }
                }
                const float pos_y_start = SCOREBOARD_TEXT_POS_Y;
                // Rows start at 38% of screen height (273.6 pixels at 720) and step down by
                // LINE_INTERVALS. A null slot does not advance the row, so rows stay packed.
                float row_pos_y = AskMyAvatarGame.gScreenSize_Height * pos_y_start;

                for (int i = 0; i < maxEntriesPerPage; i++)
                {
                    if (the_page[i] != null)
                    {
                        questionsInfo = the_page[i].QuestionsInfo;
                        gamertag = the_page[i].Gamertag;
                        text_color = Color.White;
                        // The player's own row turns yellow only under Find Me; other filters draw
                        // every row in white.
                        if (gamertag == AskMyAvatarGame.GetSignedInGamerTag() && mFilterState == FilterActions.SCOREBOARD_FILTER_FIND_ME)
                            text_color = Color.Yellow;

                        // first column
                        {
                            vec = new Vector2(first_column, row_pos_y);
                            // The rank stored on the entry during the last page fill is formatted
                            // for the current culture, with characters the game removes taken out
                            // before drawing.
                            int rank = the_page[i].RankAtLastPageFill;
                            tmp_str = rank.ToString(CultureInfo.CurrentCulture);
                            AskMyAvatarGame.RemoveUnsupportedCharsFromString(ref tmp_str);
                            // Each cell's draw is wrapped so that a string the sprite font cannot
                            // render shows "???" instead of throwing out of the draw call.
                            try
                            {
                                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, font, tmp_str, vec, text_color);
                            }
                            catch (Exception)
                            {
                                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, font, "???", vec, text_color);
                            }
                        }

                        {
                            vec = new Vector2(second_column, row_pos_y);

                            try
                            {
                                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, font, gamertag, vec, text_color);
                            }
                            catch (Exception)
                            {
                                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, font, "???", vec, text_color);
                            }
                        }

                        {
                            // The answered count comes from the question manager's parse of the
                            // entry's stored answer string, not from a stored number.
                            string answered = AskMyAvatarGame.mPlayField.mQuestionManager.CalculateNumQuestionsAnswered(questionsInfo).ToString();
                            vec = new Vector2(third_column, row_pos_y);
                            try
                            {
                                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, font, answered, vec, text_color);
                            }
                            catch (Exception)
                            {
                                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, font, "???", vec, text_color);
                            }
                        }

                        // last column
                        {
                            vec = new Vector2(fourth_column, row_pos_y);
                            tmp_str = questionsInfo;

                            dims = font.MeasureString(tmp_str);
                            vec -= dims;
                            vec.Y = row_pos_y;
                        }

                        row_pos_y += LINE_INTERVALS;
                    }
                }

                // What filter are we on
                {
                    // Any state other than Everyone or Find Me is labelled Friends.
                    string filter_string = "";
                    if (mFilterState == FilterActions.SCOREBOARD_FILTER_EVERYONE)
                        filter_string = "Global";
                    else if (mFilterState == FilterActions.SCOREBOARD_FILTER_FIND_ME)
                        filter_string = "Find Me";
                    else
                        filter_string = "Friends";

                    float filter_text_x = pos_x + mTextureWidth * SCOREBOARD_FILTER_TEXT_POS_X;
                    float filter_text_y = pos_y + mTextureHeight * SCOREBOARD_FILTER_TEXT_POS_Y;

                    Vector2 filter_text_pos = new Vector2(filter_text_x, filter_text_y);

                    // The label is right-aligned at 91.5% of texture width by subtracting its
                    // measured size from the anchor, which also lifts it by its height.
                    Vector2 offset = font.MeasureString(filter_string);
                    filter_text_pos -= offset;
                    AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_18, filter_string, filter_text_pos, Color.White);
                }
            }
        }
        #endregion SCOREBOARD_TEXT

        /// <summary>
        /// Dim gray when the board is locked or when a signed-in gamer lacks the online-sessions
        /// privilege; white otherwise.
        /// </summary>
        private Color GetTextColor()
        {
            Color textcolor = Color.White;
            if (IsScoreboardLocked() || (AskMyAvatarGame.GetSignedInGamer() != null && !AskMyAvatarGame.GetSignedInGamer().Privileges.AllowOnlineSessions))
                textcolor = Color.DimGray;
            return textcolor;
        }

        /// <summary>
        /// Trial players get a two-line buy-and-sign-in prompt, and everyone else a sign-in prompt.
        /// Both lines are centred on 62.5% of screen width; at 1280 wide, a 300-pixel line starts
        /// at 800 - 150 = 650.
        /// </summary>
        private void DisplayLockedOutMessage(SpriteBatch sprite_batch)
        {
            string line1_str = "";
            string line2_str = "";

            if (AskMyAvatarGame.IsTrialMode())
            {
                line1_str = "BUY THE GAME AND SIGN INTO XBOX";
                line2_str = "LIVE GOLD TO VIEW THE HIGHSCORES.";
            }
            else
            {
                line1_str = "SIGN IN WITH XBOX LIVE GOLD";
                line2_str = "TO VIEW THE HIGHSCORES.";
            }

            // line 1
            int pos_x = (int)(AskMyAvatarGame.gScreenSize_Width * LOCK_MESSAGE_X);
            int pos_y = (int)(AskMyAvatarGame.gScreenSize_Height * LOCK_MESSAGE_LINE1_Y);
            Vector2 vec = new Vector2(pos_x, pos_y);
            Vector2 dims = AskMyAvatarGame.mcFont_18.MeasureString(line1_str);
            vec.X = (vec.X - (dims.X / 2.0f));
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_18, line1_str, vec, Color.White);

            // line 2
            pos_x = (int)(AskMyAvatarGame.gScreenSize_Width * LOCK_MESSAGE_X);
            pos_y = (int)(AskMyAvatarGame.gScreenSize_Height * LOCK_MESSAGE_LINE2_Y);
            vec = new Vector2(pos_x, pos_y);
            dims = AskMyAvatarGame.mcFont_18.MeasureString(line2_str);
            vec.X = (vec.X - (dims.X / 2.0f));

            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_18, line2_str, vec, Color.White);
        }

        /// <summary>
        /// Draws the fade-to-black texture at pixel (375, 245), scaled 15 times with alpha 220, as
        /// a dark panel behind the info overlay.
        /// </summary>
        private void DrawBackground(SpriteBatch sprite_batch)
        {
            Color tintColor = new Color(255, 255, 255, (int)BACKGROUND_TRANSPARENCY);

            sprite_batch.Draw(mFadeToBlackTexture, new Vector2(BACKGROUND_POS_X, BACKGROUND_POS_Y),
                null, tintColor, 0.0f, new Vector2(0, 0), BACKGROUND_SCALE, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Shown only to players allowed detailed online info while Right Shift or the right
        /// trigger past halfway is held. It stacks server version, sync state and connection
        /// details 20 pixels apart, starting 2% of screen size inside the background panel.
        /// </summary>
        private void DisplaySignedInInfo_InMenus(SpriteBatch sprite_batch)
        {
            if (!AskMyAvatar.AskMyAvatarGame.Get_IsPlayerAllowedToSeeDetailedOnlineInfo()) return;

            GamePadState gamepadState = GamePad.GetState(AskMyAvatarGame.GetPlayerIndex());
            if (AskMyAvatarGame.KeyIsDown(Keys.RightShift) || gamepadState.Triggers.Right > 0.5f)
            {
                DrawBackground(sprite_batch);
                int pos_x = (int)(BACKGROUND_POS_X + AskMyAvatarGame.gScreenSize_Width * DEBUG_ONLINE_MESSAGE_POS_X);
                int pos_y = (int)(BACKGROUND_POS_Y + AskMyAvatarGame.gScreenSize_Height * DEBUG_ONLINE_MESSAGE_POS_Y);
                string msg = "Server Version: " + AskMyAvatarGame.ASK_MY_AVATAR_SERVER_MAJOR_VERSION + "." + AskMyAvatarGame.ASK_MY_AVATAR_SERVER_MINOR_VERSION;
                Vector2 vec = new Vector2(pos_x, pos_y);
                pos_y += 20;
                Color color = Color.White;

                
                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_12, msg, vec, color);

                string sync_bool_str = (AskMyAvatarGame.IsSyncManagerEnabled()) ? "Enabled" : "Disabled";
                msg = "Sync Manager: " + sync_bool_str;
                vec = new Vector2(pos_x, pos_y);
                pos_y += 20;
                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_12, msg, vec, color);

                // This last string embeds newlines, so the sync manager's enabled flag, mode,
                // state and action print as extra lines under the server name in a single draw.
                string server_name = AskMyAvatarGame.GetServerName();
                msg = "Connected To: " + server_name;
                vec = new Vector2(pos_x, pos_y);
                pos_y += 20;

                if (AskMyAvatarGame.GetSyncManager().IsEnabled())
                    msg += "\n" + "\n" + "Enabled: TRUE";
                else
                    msg += "\n" + "\n" + "Enabled: FALSE";

                msg += "\n" + "Mode: " + AskMyAvatarGame.GetSyncManager().MyMode.ToString();
                msg += "\n" + "State: " + AskMyAvatarGame.GetSyncManager().MyState.ToString();
                msg += "\n" + "Action: " + AskMyAvatarGame.GetSyncManager().GetAction().ToString();
                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_12, msg, vec, color);

                DisplayOnlineSystemMessage_Detailed(sprite_batch);
            }
        }

        /// <summary>
        /// Pulses the game's online message between alpha 75 and 255 by 10 per draw while the sync
        /// manager is enabled. From 0 after Reset, the first draw clamps to 75 and reverses the
        /// step, the next reverses it again, and the alpha then climbs 85, 95 and on to 255.
        /// </summary>
        private void DisplayOnlineSystemMessage(SpriteBatch sprite_batch)
        {
            if (!AskMyAvatarGame.IsSyncManagerEnabled())
                return;

            string system_message = AskMyAvatarGame.GetOnlineSystemMessage();

            // The empty-string test comes first so indexing the first character never runs on an
            // empty message.
            if (system_message != "" && system_message[0] == '\n')
            {
                system_message.Insert(0, "");
            }

            mOnlineInfoTransparency += mONLINE_INFO_TRANSPARENCY_SPEED;

            if (mOnlineInfoTransparency > MAX_TRANSPARENCY)
            {
                mOnlineInfoTransparency = MAX_TRANSPARENCY;
                mONLINE_INFO_TRANSPARENCY_SPEED = -mONLINE_INFO_TRANSPARENCY_SPEED;
            }
            else if (mOnlineInfoTransparency < MIN_TRANSPARENCY)
            {
                mOnlineInfoTransparency = MIN_TRANSPARENCY;
                mONLINE_INFO_TRANSPARENCY_SPEED = -mONLINE_INFO_TRANSPARENCY_SPEED;
            }

            Color color = Color.White;
            // Clamping before the cast keeps the value within 75–255, so the byte conversion
            // cannot wrap.
            color.A = (byte)mOnlineInfoTransparency;

            int pos_x = (int)(AskMyAvatarGame.gScreenSize_Width *  ONLINE_MESSAGE_POS_X);
            int pos_y = (int)(AskMyAvatarGame.gScreenSize_Height *  ONLINE_MESSAGE_POS_Y);
            Vector2 vec = new Vector2(pos_x, pos_y);
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_12, system_message, vec, color);
        }

        private void DisplayOnlineSystemMessage_Detailed(SpriteBatch sprite_batch)
        {
            if (!AskMyAvatarGame.IsSyncManagerEnabled())
                return;
            string system_message = AskMyAvatarGame.GetOnlineSystemMessage_Detailed();

            if (system_message == "")
                return;

            int pos_x = (int)(BACKGROUND_POS_X + AskMyAvatarGame.gScreenSize_Width *  DEBUG_ONLINE_MESSAGE_DETAILS_POS_X);
            int pos_y = (int)(BACKGROUND_POS_Y + AskMyAvatarGame.gScreenSize_Height *  DEBUG_ONLINE_MESSAGE_DETAILS_POS_Y);

            if (system_message != "" && system_message[0] == '\n')
            {
                system_message.Insert(0, "");
            }

            Color color = Color.White;
            Vector2 vec = new Vector2(pos_x, pos_y);
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_12, system_message, vec, color);

            vec.Y = vec.Y + 20;
            { // DEBUG
              // Debug - Bytes sent per second
                system_message = "BytesPerSecondSent: " + AskMyAvatarGame.GetBytesPerSecondSent().ToString(CultureInfo.CurrentCulture);
                AskMyAvatarGame.RemoveUnsupportedCharsFromString(ref system_message);
                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, AskMyAvatarGame.mcFont_12, system_message, vec, Color.White);
            }
        }

        /// <summary>
        /// Accepts list indices 0 to 2 only, returning false outside that range or before scores
        /// exist; otherwise the container looks up the signed-in gamertag.
        /// </summary>
        public bool IsUserInScoreboard(int listIndex_gameMode)
        {
            if (listIndex_gameMode < 0 ||
                listIndex_gameMode > 2)
                return false;

            if (mScores == null)
                return false;

            return mScores.containsEntryForGamertag(listIndex_gameMode, AskMyAvatarGame.GetSignedInGamerTag());
        }

        public Texture2D GetScoreboardTexture() { return mScoreboardTexture; }
    }
}
