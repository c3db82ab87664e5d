/*
 * Runs an in-game debug overlay of seven text pages whose entries flip debug flags or call debug
 * hooks on the game object. Initialize builds each page's string table and must run before
 * LoadContent and DrawText. Update passes input to ProcessInput only while the menu is open.
 * DrawText paints the current page and recounts its lines each frame, and ProcessInput uses that
 * count to wrap the cursor, switch pages and apply the chosen entry. Most entries then close the
 * menu through Toggle, which also pauses or resumes audio during gameplay.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Input.Touch;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Effects;
using SynapseGaming.LightingSystem.Rendering;

namespace AskMyAvatar
{
	//==========================================================================================
	// Class
	//------------------------------------------------------------------------------------------
	public class DebugMenu
	{
		//=========================================================================
		// ENUM
		//-------------------------------------------------------------------------
		public enum eDebugPageTypes
		{
			/// <summary>
			/// Init gives a page this type before Initialize assigns its real one, and DrawText
			/// leaves the title empty for it.
			/// </summary>
			DEBUG_PAGE_TYPE__INVALID,
			DEBUG_PAGE_TYPE__MAIN,
			DEBUG_PAGE_TYPE__MISC,
			DEBUG_PAGE_TYPE__AVATARS,
			DEBUG_PAGE_TYPE__CAMERA,
			DEBUG_PAGE_TYPE__ONLINE,
			DEBUG_PAGE_TYPE__PERFORMANCE,
			DEBUG_PAGE_TYPE__QUESTIONS,
			Count
		}
		//=========================================================================
		// PRIVATE INTERNAL STRUCT
		//-------------------------------------------------------------------------
		private struct tDebugPageInfo
		{
			/// <summary>
			/// Page state is a value type, so assigning a page to mCurrentDebugPage copies these
			/// fields. The mStrings array is shared by reference, but a cursor move made on the
			/// copy must be written back to the stored page to survive a page switch.
			/// </summary>
			public eDebugPageTypes mPageType;
			public String[] mStrings;
			/// <summary>
			/// Index into mStrings, not a count of visible lines; it doubles as the option id
			/// compared against the page's OPTION__ constants.
			/// </summary>
			public int mCurrentLine;
			/// <summary>
			/// Rebuilt by DrawText each frame as the number of non-null entries; ProcessInput uses
			/// it as the wrap limit for the cursor.
			/// </summary>
			public int mTotalLines;
			/// <summary>
			/// Resets type and counters only and leaves mStrings alone, which is why Initialize
			/// allocates the array after calling Init.
			/// </summary>
			public void Init()
			{
				mPageType = eDebugPageTypes.DEBUG_PAGE_TYPE__INVALID;
				mCurrentLine = 0;
				mTotalLines = 0;
			}
		}
		//=========================================================================
		// PRIVATE VARS
		//-------------------------------------------------------------------------
		private AskMyAvatarGame askmyavatar_game;
		/// <summary>
		/// Gates Update and DrawText; Enable, Disable and Toggle are the only places that change it
		/// after Initialize.
		/// </summary>
		private bool mEnabled;
		/// <summary>
		/// Fetched from the game in LoadContent and stretched by BACKGROUND_SCALE behind the menu
		/// text.
		/// </summary>
		private Texture2D mFadeToBlackTexture;
		//=========================================================================
		// PUBLIC VARS
		//-------------------------------------------------------------------------
		// Options
		public bool mDebugOption_ShowDebugInfo;
		/// <summary>
		/// ProcessInput reads these only to flip them on Enter, and Initialize clears them.
		/// </summary>
		public bool mDebugOption_ShowSunburnStats;
		public bool mDebugOption_FreeCam;
		public bool mDebugOption_DisableAvatars;
		public bool mDebugOption_DisableHUD;
		// Options: Private
		private tDebugPageInfo mDebugPage_MAIN;
		private tDebugPageInfo mDebugPage_MISC;
		private tDebugPageInfo mDebugPage_AVATARS;
		private tDebugPageInfo mDebugPage_CAMERA;
		private tDebugPageInfo mDebugPage_ONLINE;
		private tDebugPageInfo mDebugPage_PERFORMANCE;
		private tDebugPageInfo mDebugPage_QUESTIONS;
		/// <summary>
		/// Holds a copy of one of the stored pages above; input and drawing act on this copy, not
		/// on the stored page.
		/// </summary>
		private tDebugPageInfo mCurrentDebugPage;
		/// <summary>
		/// -1 means no forced question. LEFT and RIGHT on the Questions page keep it within -1 to
		/// Globals.MAX_QUESTIONS inclusive.
		/// </summary>
		public int mForceQuestionIndex = -1;
		//=========================================================================
		// PRIVATE CONSTS
		//-------------------------------------------------------------------------
		// Main Page:
		// --- INFORMATION ---
		private const int OPTION__TOGGLE_DEBUG_TEXT = 0;
		/// <summary>
		/// These constants are both slots in a page's mStrings and values of mCurrentLine. Each
		/// page restarts at 0, so the same number names a different option depending on the page
		/// type.
		/// </summary>
		private const int OPTION__TOGGLE_SUNBURN_STATS = 1;
		private const int OPTION__TOGGLE_FRAME_COUNTER = 2;
		private const int OPTION__TOGGLE_COLLISION_BOXES = 3;
		// --- BLANK LINE---
		private const int OPTION__BLANK_LINE = 4;
		// --- SUBMENUS --- 
		private const int OPTION__MISC_PAGE = 5;
		private const int OPTION__AVATARS_PAGE = 6;
		private const int OPTION__CAMERA_PAGE = 7;
		private const int OPTION__ONLINE_PAGE = 8;
		private const int OPTION__PERFORMANCE_PAGE = 9;
		private const int OPTION__QUESTIONS_PAGE = 10;
		// Misc
		private const int OPTION__TOGGLE_HUD = 0;
		// Avatars
		private const int OPTION__DISABLE_AVATARS = 0;
		// Camera
		private const int OPTION__TOGGLE_FREE_CAM = 0;
		private const int OPTION__CURRENT_DEBUG_CAMERA = 1;
		// Online
		private const int OPTION__ADD_RANDOM_SCORES = 0;
		private const int OPTION__DELETE_SCORE_FILE = 1;
		// Performance
		private const int OPTION__TOGGLE_SHADOWS = 0;
		private const int OPTION__PERFORMANCE_DISABLE_AVATARS = 1;
		private const int OPTION__TOGGLE_WIRE_FRAME = 2;
		// Questions
		private const int OPTION__VERIFY_ALL_QUESTIONS = 0;
		private const int OPTION__FORCE_QUESTION = 1;

		/// <summary>
		/// Size of each page's string array. DrawText scans every slot and skips nulls.
		/// </summary>
		private const int MAX_DEBUG_LINES_PER_PAGE = 25;
		private float BACKGROUND_SCALE = 12f;
		/// <summary>
		/// Pixel spacing between lines. With START_Y_POS at 80, lines fall at 80, 105, 130 and so
		/// on, and the title sits 35 above the first line, at 45.
		/// </summary>
		private const int VERT_LINE_LEN = 25;
		private const int START_Y_POS = 80;
		/// <summary>
		/// Alpha of the backdrop, 220 out of 255.
		/// </summary>
		private const byte BACKGROUND_TRANSPARENCY = 220;
		//=========================================================================
		// PUBLIC METHODS
		//-------------------------------------------------------------------------
		public AskMyAvatarGame AskMyAvatarGame
		{
			get { return askmyavatar_game; }
			set { askmyavatar_game = value; }
		}

		/// <summary>
		/// Must run before LoadContent, which calls through AskMyAvatarGame, and before DrawText,
		/// which indexes the current page's mStrings. It leaves the menu closed on the main page
		/// with every flag cleared.
		/// </summary>
		public void Initialize(AskMyAvatarGame askmyavatar)
		{
			AskMyAvatarGame = askmyavatar;

			mEnabled = false;

			//====================================================================================================
			// Main Page	
			//----------------------------------------------------------------------------------------------------
			mDebugPage_MAIN.Init();
			mDebugPage_MAIN.mPageType = eDebugPageTypes.DEBUG_PAGE_TYPE__MAIN;
			// Slots left unassigned stay null and are skipped. Entries must fill slots from 0
			// without gaps, because mTotalLines counts entries while the cursor indexes slots.
			mDebugPage_MAIN.mStrings = new String[MAX_DEBUG_LINES_PER_PAGE];
			mDebugPage_MAIN.mStrings[OPTION__TOGGLE_DEBUG_TEXT] = "Toggle Debug Text";
			mDebugPage_MAIN.mStrings[OPTION__TOGGLE_SUNBURN_STATS] = "Toggle Sunburn Stats";
			mDebugPage_MAIN.mStrings[OPTION__TOGGLE_FRAME_COUNTER] = "Toggle Frame Counter";
			mDebugPage_MAIN.mStrings[OPTION__TOGGLE_COLLISION_BOXES] = "Toggle Collision Boxes";
			mDebugPage_MAIN.mStrings[OPTION__BLANK_LINE] = "-----------------------------------";
			mDebugPage_MAIN.mStrings[OPTION__MISC_PAGE] = "> MISC";
			mDebugPage_MAIN.mStrings[OPTION__AVATARS_PAGE] = "> AVATARS";
			mDebugPage_MAIN.mStrings[OPTION__CAMERA_PAGE] = "> CAMERA";
			mDebugPage_MAIN.mStrings[OPTION__ONLINE_PAGE] = "> ONLINE";
			mDebugPage_MAIN.mStrings[OPTION__PERFORMANCE_PAGE] = "> PERFORMANCE";
			mDebugPage_MAIN.mStrings[OPTION__QUESTIONS_PAGE] = "> QUESTIONS";

			//====================================================================================================
			// Misc Page	
			//----------------------------------------------------------------------------------------------------
			mDebugPage_MISC.Init();
			mDebugPage_MISC.mPageType = eDebugPageTypes.DEBUG_PAGE_TYPE__MISC;
			mDebugPage_MISC.mStrings = new String[MAX_DEBUG_LINES_PER_PAGE];
			mDebugPage_MISC.mStrings[OPTION__TOGGLE_HUD] = "Toggle HUD";

			//====================================================================================================
			// Avatars Page	
			//----------------------------------------------------------------------------------------------------
			mDebugPage_AVATARS.Init();
			mDebugPage_AVATARS.mPageType = eDebugPageTypes.DEBUG_PAGE_TYPE__AVATARS;
			mDebugPage_AVATARS.mStrings = new String[MAX_DEBUG_LINES_PER_PAGE];
			mDebugPage_AVATARS.mStrings[OPTION__DISABLE_AVATARS] = "Disable Avatars";

			//====================================================================================================
			// Camera Page	
			//----------------------------------------------------------------------------------------------------
			mDebugPage_CAMERA.Init();
			mDebugPage_CAMERA.mPageType = eDebugPageTypes.DEBUG_PAGE_TYPE__CAMERA;
			mDebugPage_CAMERA.mStrings = new String[MAX_DEBUG_LINES_PER_PAGE];
			mDebugPage_CAMERA.mStrings[OPTION__TOGGLE_FREE_CAM] = "Toggle Free Cam";
			mDebugPage_CAMERA.mStrings[OPTION__CURRENT_DEBUG_CAMERA] = "Current Debug Camera: ";

			//====================================================================================================
			// Online Page	
			//----------------------------------------------------------------------------------------------------
			mDebugPage_ONLINE.Init();
			mDebugPage_ONLINE.mPageType = eDebugPageTypes.DEBUG_PAGE_TYPE__ONLINE;
			mDebugPage_ONLINE.mStrings = new String[MAX_DEBUG_LINES_PER_PAGE];
			mDebugPage_ONLINE.mStrings[OPTION__ADD_RANDOM_SCORES] = "Add Random Scores";
			mDebugPage_ONLINE.mStrings[OPTION__DELETE_SCORE_FILE] = "Delete Score File";

			//====================================================================================================
			// Performance Page			
			//----------------------------------------------------------------------------------------------------
			mDebugPage_PERFORMANCE.Init();
			mDebugPage_PERFORMANCE.mPageType = eDebugPageTypes.DEBUG_PAGE_TYPE__PERFORMANCE;
			mDebugPage_PERFORMANCE.mStrings = new String[MAX_DEBUG_LINES_PER_PAGE];
			mDebugPage_PERFORMANCE.mStrings[OPTION__TOGGLE_SHADOWS] = "Toggle Shadows";
			mDebugPage_PERFORMANCE.mStrings[OPTION__PERFORMANCE_DISABLE_AVATARS] = "Disable Avatars";
			mDebugPage_PERFORMANCE.mStrings[OPTION__TOGGLE_WIRE_FRAME] = "Toggle Wire Frame";

			//====================================================================================================
			// Questions Page			
			//----------------------------------------------------------------------------------------------------
			mDebugPage_QUESTIONS.Init();
			mDebugPage_QUESTIONS.mPageType = eDebugPageTypes.DEBUG_PAGE_TYPE__QUESTIONS;
			mDebugPage_QUESTIONS.mStrings = new String[MAX_DEBUG_LINES_PER_PAGE];
			mDebugPage_QUESTIONS.mStrings[OPTION__VERIFY_ALL_QUESTIONS] = "Verify All Questions";
			mDebugPage_QUESTIONS.mStrings[OPTION__FORCE_QUESTION] = "Force Question: ";

			// Copies the main page struct; its cursor starts at 0 from Init.
			mCurrentDebugPage = mDebugPage_MAIN;

			mDebugOption_ShowDebugInfo = false;
			mDebugOption_ShowSunburnStats = false;
			mDebugOption_FreeCam = false;
			mDebugOption_DisableAvatars = false;
			mDebugOption_DisableHUD = false;
		}

		public void LoadContent()
		{
			// Depends on the game reference set by Initialize.
			this.mFadeToBlackTexture = AskMyAvatarGame.GetFadeToBlackTexture();
		}

		public void UnloadContent()
		{
			// Nulling the field after Dispose makes a second UnloadContent call do nothing.
			if (mFadeToBlackTexture != null)
			{
				mFadeToBlackTexture.Dispose();
				mFadeToBlackTexture = null;
			}
		}

		/// <summary>
		/// Handles input only; the caller draws the menu separately through DrawText.
		/// </summary>
		public void Update( GameTime game_time )
		{
			if (mEnabled == false)
				return;

			UpdateDebugMenu( game_time );
		}

		private void UpdateDebugMenu( GameTime game_time )
		{
			// If no debug menu, return
			if (mEnabled == false)
				return;

			ProcessInput( game_time );
		}

		public void Enable()
		{
			mEnabled = true;
		}

		public void Disable()
		{
			mEnabled = false;
		}

		/// <summary>
		/// Flips the open state. Audio is touched only in GAMESTATE_GAME: opening stops non-music
		/// audio and pauses the rest, and closing resumes it. In any other state audio is left as
		/// it is.
		/// </summary>
		public void Toggle()
		{
			mEnabled = (mEnabled == false);

			if (AskMyAvatarGame.GetGameState() == AskMyAvatarGame.Actions.GAMESTATE_GAME)
			{
				// If debug menu is enabled, stop all audio
				if (mEnabled)
				{
					AskMyAvatarGame.mcAudioManager.StopAllAudioExceptMusic();
					AskMyAvatarGame.mcAudioManager.PauseAllAudio();
				}
				else
				{
					AskMyAvatarGame.mcAudioManager.ResumeAllAudio();
				}
			}
		}

		public bool IsEnabled()
		{
			return mEnabled;
		}

		/// <summary>
		/// Only issues SpriteBatch draw calls, so the caller must have begun the batch. Draws the
		/// backdrop, the title and each non-null line of the current page, and recounts
		/// mTotalLines, so ProcessInput's wrap reflects the last drawn frame.
		/// </summary>
		public void DrawText( GraphicsDeviceManager graphics, SpriteBatch sprite_batch )
		{

			// If not debug menu, return
			if (mEnabled == false)
				return;

			Color DEFAULT_OPTION_COLOR = Color.White;
			Color SELECTED_OPTION_COLOR = Color.Yellow;

			// The backdrop starts 30 px left of this text column.
			int x_pos = (int)AskMyAvatarGame.CalculateHorizontalScreenPositionBasedOnResolution( 400.0f );
			int y_pos = START_Y_POS;

			// Draw big transparent box in the background that overlaps everything that draws after it
			float pos_x = x_pos - 30.0f;
			float pos_y = 30.0f;
			Color color = new Color( (byte)255, (byte)255, (byte)255, BACKGROUND_TRANSPARENCY );
			// With a zero origin and scale 12, the texture grows right and down from (x_pos - 30,
			// 30) to sit behind the text; its alpha comes from BACKGROUND_TRANSPARENCY.
			sprite_batch.Draw( mFadeToBlackTexture, new Vector2( pos_x, pos_y ), null, color, 0.0f, new Vector2( 0, 0 ), BACKGROUND_SCALE, SpriteEffects.None, 0.0f );

			String title_str = "";

			if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__MAIN)
			{
				title_str = "------ MAIN ------";
			}
			else 
			if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__MISC)
			{
				title_str = "------ MISC ------";
			}
			else 
			if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__AVATARS)
			{
				title_str = "------ AVATARS ------";
			}
			else 
			if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__CAMERA)
			{
				title_str = "------ CAMERA ------";
			}
			else 
			if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__ONLINE)
			{
				title_str = "------ ONLINE ------";
			}
			else 
			if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__PERFORMANCE)
			{
				title_str = "------ PERFORMANCE ------";
			}
			else 
			if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__QUESTIONS)
			{
				title_str = "------ QUESTIONS ------";
			}

			// The title is placed 35 px above the first option line.
			Vector2 title_pos = new Vector2( x_pos, y_pos - 35);
			this.AskMyAvatarGame.DrawStringWithShadow( sprite_batch, this.AskMyAvatarGame.mcFont_18, title_str, title_pos, Color.White );


			// Reset before counting so the value reflects this frame only. It is stored on the
			// copy in mCurrentDebugPage, which is what ProcessInput reads.
			mCurrentDebugPage.mTotalLines = 0; 
			for (int i = 0; i < MAX_DEBUG_LINES_PER_PAGE; i++ )
			{
				if (mCurrentDebugPage.mStrings[i] == null)
					continue;

				Color current_color = DEFAULT_OPTION_COLOR;
				// The highlight compares the slot index with the cursor, matching how ProcessInput
				// moves it.
				if (mCurrentDebugPage.mCurrentLine == i)
				{
					current_color = SELECTED_OPTION_COLOR;
				}

				// title_str is reused to hold each line's text.
				title_str = mCurrentDebugPage.mStrings[i];
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__QUESTIONS)
				{
					// The force line appends the index and its upper bound. When an index is set,
					// the quoted question text follows two newlines below; at -1 it shows <NONE>.
					if(i == OPTION__FORCE_QUESTION)
					{	
						String question_str = "<NONE>";
						if(mForceQuestionIndex != -1)
							question_str = "'" + AskMyAvatarGame.mPlayField.mQuestionManager.GetQuestionFromIndex( mForceQuestionIndex, false ) + "'";
						title_str = title_str + "< " + mForceQuestionIndex + " / " + Globals.MAX_QUESTIONS + " >\n\n" + question_str;
					}
				}

				// A black copy offset by one pixel is drawn first, so the colored text lands on
				// top as a drop shadow.
				sprite_batch.DrawString( AskMyAvatarGame.mcFont_12, title_str, new Vector2( x_pos + 1, y_pos + 1 ), Color.Black );

				sprite_batch.DrawString( AskMyAvatarGame.mcFont_12, title_str, new Vector2( x_pos, y_pos ), current_color );

				// Only drawn entries are counted; the main page gives 11.
				mCurrentDebugPage.mTotalLines++;

				y_pos += VERT_LINE_LEN;
			}
		}

		/// <summary>
		/// Back is handled first. Then the else-if chain applies at most one of down, up, left,
		/// right or confirm per call. Back on a subpage returns to main and keeps processing in the
		/// same call; on main it closes the menu and returns.
		/// </summary>
		private void ProcessInput( GameTime game_time )
		{
			if (	AskMyAvatarGame.KeyWasJustPressed( AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mKey ) ||
					AskMyAvatarGame.ButtonWasJustPressed( AskMyAvatarGame.mFeaturesInterface.mFeaturesInterface_Back.mButton ) )
			{
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__MISC  ||
					mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__AVATARS  ||
					mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__CAMERA  ||
					mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__ONLINE  ||
					mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__PERFORMANCE ||
					mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__QUESTIONS  )
				{
					// Restores a copy of the stored main page, so its cursor is wherever it was
					// last written back.
					mCurrentDebugPage = mDebugPage_MAIN;
				}
				else
				{
					Toggle();
					return;
				}
			}

			if (AskMyAvatarGame.IsUsersInputRequest_DOWN())
			{
				// Wraps at the end: with mTotalLines 11, DOWN from 10 goes to 0. Before any
				// DrawText, mTotalLines is 0 and DOWN sets the cursor to 0.
				if(mCurrentDebugPage.mCurrentLine < (mCurrentDebugPage.mTotalLines-1))
				{
					mCurrentDebugPage.mCurrentLine++;
				}
				else
				{
					mCurrentDebugPage.mCurrentLine = 0;
				}
				// Sync main page
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__MAIN)
				{
					// Because mCurrentDebugPage is a copy, the new cursor is written back to the
					// stored page, so it persists when the page is left and reopened. Only pages
					// with a matching branch here keep their cursor.
					mDebugPage_MAIN.mCurrentLine = mCurrentDebugPage.mCurrentLine;
				}
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__MISC)
				{
					mDebugPage_MISC.mCurrentLine = mCurrentDebugPage.mCurrentLine;
				}
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__AVATARS)
				{
					mDebugPage_AVATARS.mCurrentLine = mCurrentDebugPage.mCurrentLine;
				}
				else
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__CAMERA)
				{
					mDebugPage_CAMERA.mCurrentLine = mCurrentDebugPage.mCurrentLine;
				}
				else
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__ONLINE)
				{
					mDebugPage_ONLINE.mCurrentLine = mCurrentDebugPage.mCurrentLine;
				}
			}
			else
			if (AskMyAvatarGame.IsUsersInputRequest_UP())
			{
				if(mCurrentDebugPage.mCurrentLine > 0)
				{
					mCurrentDebugPage.mCurrentLine--;
				}
				else
				{
					// Wraps at the top: with mTotalLines 11, UP from 0 gives 10. Before any
					// DrawText it gives -1, which highlights no line.
					mCurrentDebugPage.mCurrentLine = mCurrentDebugPage.mTotalLines-1;
				}
				// Sync main page
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__MAIN)
				{
					mDebugPage_MAIN.mCurrentLine = mCurrentDebugPage.mCurrentLine;
				}
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__MISC)
				{
					mDebugPage_MISC.mCurrentLine = mCurrentDebugPage.mCurrentLine;
				}
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__AVATARS)
				{
					mDebugPage_AVATARS.mCurrentLine = mCurrentDebugPage.mCurrentLine;
				}
				else
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__CAMERA)
				{
					mDebugPage_CAMERA.mCurrentLine = mCurrentDebugPage.mCurrentLine;
				}
				else
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__ONLINE)
				{
					mDebugPage_ONLINE.mCurrentLine = mCurrentDebugPage.mCurrentLine;
				}
			}
			else
			if (AskMyAvatarGame.IsUsersInputRequest_LEFT())
			{
				// LEFT and RIGHT change state only on the Questions page's force line; on main and
				// on the camera line they do nothing.
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__MAIN)
				{
					// Do nothing...
				}
				else
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__CAMERA)
				{
					if(mCurrentDebugPage.mCurrentLine == OPTION__CURRENT_DEBUG_CAMERA)
					{
						// Do nothing...
					}
				}
				else if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__QUESTIONS)
				{
					if(mCurrentDebugPage.mCurrentLine == OPTION__FORCE_QUESTION)
					{
						// Stops at -1, the no-question value.
						if(mForceQuestionIndex > -1)
							mForceQuestionIndex--;
					}
				}
			}
			else
			if (AskMyAvatarGame.IsUsersInputRequest_RIGHT())
			{
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__MAIN)
				{
					// Do nothing...
				}
				else
				if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__CAMERA)
				{
					if(mCurrentDebugPage.mCurrentLine == OPTION__CURRENT_DEBUG_CAMERA)
					{
						// Do nothing...
					}
				} 
				else if(mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__QUESTIONS)
				{
					if(mCurrentDebugPage.mCurrentLine == OPTION__FORCE_QUESTION)
					{
						// Increments while below MAX_QUESTIONS, so from MAX_QUESTIONS - 1 one more
						// press reaches MAX_QUESTIONS itself, after which presses are ignored.
						if(mForceQuestionIndex < Globals.MAX_QUESTIONS)
							mForceQuestionIndex++;
					}
				}
			}
			else
			if (AskMyAvatarGame.KeyWasJustPressed( Keys.Enter ) || AskMyAvatarGame.ButtonWasJustPressed( Buttons.A ))
			{
				// Enter or A applies the entry under the cursor. Actions close the menu through
				// Toggle, while submenu entries swap mCurrentDebugPage and leave the menu open.
				if (mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__MAIN)
				{
					if(mCurrentDebugPage.mCurrentLine == OPTION__TOGGLE_DEBUG_TEXT)
					{
						// Turning the debug text off also asks the game for a garbage collection.
						mDebugOption_ShowDebugInfo = (mDebugOption_ShowDebugInfo == false);
						if(mDebugOption_ShowDebugInfo == false)
						{
							this.AskMyAvatarGame.Request_GarbageCollection();
						}
						Toggle();
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__TOGGLE_SUNBURN_STATS)
					{
						mDebugOption_ShowSunburnStats = (mDebugOption_ShowSunburnStats == false);
						Toggle();
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__TOGGLE_FRAME_COUNTER)
					{
						this.AskMyAvatarGame.ToggleFrameRateCounter();
						Toggle();
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__TOGGLE_COLLISION_BOXES)
					{
						this.AskMyAvatarGame.ToggleCollisionBoxes();
						Toggle();
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__MISC_PAGE)
					{
						// The page copied in keeps the cursor last written back to its stored
						// field.
						mCurrentDebugPage = mDebugPage_MISC;
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__AVATARS_PAGE)
					{
						mCurrentDebugPage = mDebugPage_AVATARS;
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__CAMERA_PAGE)
					{
						mCurrentDebugPage = mDebugPage_CAMERA;
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__ONLINE_PAGE)
					{
						mCurrentDebugPage = mDebugPage_ONLINE;
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__PERFORMANCE_PAGE)
					{
						mCurrentDebugPage = mDebugPage_PERFORMANCE;
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__QUESTIONS_PAGE)
					{
						mCurrentDebugPage = mDebugPage_QUESTIONS;
						return;
					}
				}
				else if (mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__MISC)
				{
					if(mCurrentDebugPage.mCurrentLine == OPTION__TOGGLE_HUD)
					{
						// There is no return here, but nothing follows in the method, so control
						// simply ends after Toggle.
						mDebugOption_DisableHUD = (this.mDebugOption_DisableHUD == false);
						Toggle();
					}
				}
				else if (mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__AVATARS)
				{
					if(mCurrentDebugPage.mCurrentLine == OPTION__DISABLE_AVATARS)
					{
						// The game hook runs on every press, whichever way the flag flips. The
						// flag is shared with the Performance page's Disable Avatars entry.
						this.AskMyAvatarGame.DisableAllAvatars_ExceptPlayer();
						mDebugOption_DisableAvatars = (mDebugOption_DisableAvatars == false);
						Toggle();
						return;
					}
				}
				else if (mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__CAMERA)
				{
					if(mCurrentDebugPage.mCurrentLine == OPTION__TOGGLE_FREE_CAM)
					{
						// The flag is flipped first, and its new value picks the game hook to
						// call.
						mDebugOption_FreeCam = (mDebugOption_FreeCam == false);
						if(mDebugOption_FreeCam == false)
						{
							this.AskMyAvatarGame.FreeCamDisabled();
						}
						else
						{
							this.AskMyAvatarGame.FreeCamEnabled();
						}
						Toggle();
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__CURRENT_DEBUG_CAMERA)
					{
						// Enter on the camera info line only closes the menu.
						Toggle();
						return;
					}
				}
				else if (mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__ONLINE)
				{
					// Both entries call a score debug hook on the game and then close the menu.
					if(mCurrentDebugPage.mCurrentLine == OPTION__ADD_RANDOM_SCORES)
					{
						this.AskMyAvatarGame.DEBUG_PopulateRandomScoreEntries();
						Toggle();
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__DELETE_SCORE_FILE)
					{
						this.AskMyAvatarGame.DEBUG_DeleteScoreFile();
						Toggle();
						return;
					}

				}
				else if (mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__PERFORMANCE)
				{
					if(mCurrentDebugPage.mCurrentLine == OPTION__TOGGLE_SHADOWS)
					{
						this.AskMyAvatarGame.ToggleShadows();
						Toggle();
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__PERFORMANCE_DISABLE_AVATARS)
					{
						// Same action and same shared flag as the Avatars page entry.
						this.AskMyAvatarGame.DisableAllAvatars_ExceptPlayer();
						mDebugOption_DisableAvatars = (mDebugOption_DisableAvatars == false);
						Toggle();
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__TOGGLE_WIRE_FRAME)
					{
						// Toggles the scene render manager's fill mode; any mode other than Solid
						// becomes Solid.
						if((this.AskMyAvatarGame.mSceneInterface.RenderManager as BaseRenderManager ).RenderFillMode == FillMode.Solid)
						{
							(this.AskMyAvatarGame.mSceneInterface.RenderManager as BaseRenderManager).RenderFillMode = FillMode.WireFrame;
						}
						else
						{
							(this.AskMyAvatarGame.mSceneInterface.RenderManager as BaseRenderManager).RenderFillMode = FillMode.Solid;
						}
						Toggle();
						return;
					}
				}
				else if (mCurrentDebugPage.mPageType == eDebugPageTypes.DEBUG_PAGE_TYPE__QUESTIONS)
				{
					if(mCurrentDebugPage.mCurrentLine == OPTION__VERIFY_ALL_QUESTIONS)
					{
						// Runs the game's question check and then closes the menu.
						this.AskMyAvatarGame.DEBUG_VerifyAllQuestions();
						Toggle();
						return;
					}
					else if(mCurrentDebugPage.mCurrentLine == OPTION__FORCE_QUESTION)
					{
						// Enter on the force line only closes the menu; the chosen index stays in
						// mForceQuestionIndex.
						Toggle();
						return;
					}
				}
			}
		}
	}
}
