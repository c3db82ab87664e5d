/*
 * Tracks the keyboard and the player's gamepad as pairs of current and previous snapshots, and
 * answers held, just-pressed and just-released queries by comparing them. ProcessInput must run
 * each frame before any query, since it moves the current snapshot into the previous one, advances
 * the repeat timers and re-tests the thumbstick dead-zone latches. Update handles the global
 * shortcuts (frame-rate counter, shadows, pause menu), sets mouse visibility and drives the timed
 * vibration requested through SetGamePadVibration. Edge queries also record on the game whether
 * the latest fresh input came from the keyboard or the gamepad.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AskMyAvatar
{
    public class InputManager
    {
		private AskMyAvatarGame askmyavatar_game;
		
		/// <summary>
		/// Time since a timed KeyIsDown or ButtonIsDown last returned true; one timer serves all
		/// keys and one serves all buttons, so a success for one key restarts the repeat delay for
		/// every other key.
		/// </summary>
		private TimeSpan mcKeyboardInputTimeSpan = new TimeSpan();
		private TimeSpan mcButtonInputTimeSpan = new TimeSpan();
		
		private KeyboardState mcCurrentKeyboardState;
		private KeyboardState mcPreviousKeyboardState;

		private GamePadState mcCurrentButtonState;
		private GamePadState mcPreviousButtonState;

		/// <summary>
		/// While true, ProcessInput re-tests whether the stick lies inside the dead zone; a
		/// successful WasJustPushed query sets it again, so the next push counts only after the
		/// stick comes back toward centre.
		/// </summary>
		public bool mcWaitForLeftStickDeadZone = true;
		public bool mcWaitForRightStickDeadZone = true;
		/// <summary>
		/// Result of the last dead-zone test; it keeps its value while waiting is off, which is
		/// what lets one push report only once.
		/// </summary>
		private bool mcLeftStickWasInDeadZone;
		private bool mcRightStickWasInDeadZone;

		/// <summary>
		/// Stick axes run from -1 to 1; a push counts only beyond 0.5 and centre only strictly
		/// inside plus or minus 0.5, so an axis at exactly 0.5 is neither.
		/// </summary>
		public const float LEFT_STICK_DEAD_ZONE = 0.5f;
		public const float RIGHT_STICK_DEAD_ZONE = 0.5f;
		
		public const int CONTROLLER_TRIGGERS_LEFT = 0;
		public const int CONTROLLER_TRIGGERS_RIGHT = 1;
		public const int MAX_CONTROLLER_TRIGGERS = 2;
	    /// <summary>
	    /// Motor strengths indexed by CONTROLLER_TRIGGERS_LEFT and CONTROLLER_TRIGGERS_RIGHT, each
	    /// kept within 0 to 1 by SetGamePadVibration.
	    /// </summary>
	    private float[] mVibrationAmount = new float[MAX_CONTROLLER_TRIGGERS];
		/// <summary>
		/// Time the current vibration has run; UpdateVibration keeps the motors on until this
		/// reaches mVibrationDuration, then zeroes both.
		/// </summary>
		private TimeSpan mVibrationDurationAccTime = TimeSpan.Zero;
		private TimeSpan mVibrationDuration = TimeSpan.Zero; // for simple vibration

		public AskMyAvatarGame AskMyAvatarGame
		{
			get
			{
				return askmyavatar_game;
			}
			set
			{
				askmyavatar_game = value;
			}
		}

		public void Initialize ( AskMyAvatarGame askmyavatar )
		{
			this.AskMyAvatarGame = askmyavatar;
		}

		public void Update(GameTime game_time)
		{
			// While the scene editor is attached, all of Update is skipped, including vibration
			// timing and mouse visibility.
			if (this.AskMyAvatarGame.mSceneInterface.Editor != null && this.AskMyAvatarGame.mSceneInterface.Editor.EditorAttached)
			{
				return;
			}

			if ( KeyWasJustPressed(Keys.F1) ||  ButtonWasJustPressed(Buttons.Back ) )
			{
			}
			
			// show/hide frame rate counter
			if ( KeyWasJustPressed(Keys.F3) )
			{
				// F3 and F4 form an if/else chain, so if both are freshly pressed in the same
				// frame only the frame-rate counter toggles.
				this.AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());
				this.AskMyAvatarGame.ToggleFrameRateCounter();
			}
			// Turn the shadows on off
			else if (KeyWasJustPressed(Keys.F4))
			{
				this.AskMyAvatarGame.mcAudioManager.Play3DCue(AskMyAvatarGame.AUDIO_STRING__SND_OptionSelection, AskMyAvatarGame.GetAudioCameraObject());
				this.AskMyAvatarGame.ToggleShadows();
			}
			
			if ( AskMyAvatarGame.GetGameState() == AskMyAvatarGame.Actions.GAMESTATE_GAME )
			{
				// Escape or Start acts only in the game state with no confirmation or message
				// dialog open and the debug menu closed; if the pause menu is showing it is
				// toggled, otherwise the game is asked to open it.
				if ( AskMyAvatarGame.IsConfirmationDialogEnabled() == false && AskMyAvatarGame.IsMessageDialogEnabled() == false )
				{
					if ( KeyWasJustPressed(Keys.Escape) || ButtonWasJustPressed( Buttons.Start ) )
					{
						if ( AskMyAvatarGame.IsDebugMenuActive() == false )
						{
							if ( AskMyAvatarGame.IsPauseMenuEnabled() )
							{
								AskMyAvatarGame.TogglePauseMenu(game_time);
							}
							else
							{
								AskMyAvatarGame.PauseMenuRequested(game_time);
							}
						}
					}
				}
			}

			// The mouse pointer is shown only while the game window is inactive.
			if ( AskMyAvatarGame.IsActive == false )
			{
				AskMyAvatarGame.IsMouseVisible = true;
			}
			else
			{
				AskMyAvatarGame.IsMouseVisible = false;
			}
			
			UpdateVibration(game_time);
		}

		public void ProcessInput(GameTime game_time)
		{
			float fElapsedTimeInSeconds = (float)game_time.ElapsedGameTime.TotalSeconds;
			
			// Both repeat timers grow by the frame time here, not in Update.
			mcKeyboardInputTimeSpan += TimeSpan.FromSeconds( fElapsedTimeInSeconds );
			mcButtonInputTimeSpan += TimeSpan.FromSeconds( fElapsedTimeInSeconds );
			
			// Moving current into previous before reading the new state is what limits the WasJust
			// queries to exactly one frame of change; on the first call previous is the default
			// state with nothing down.
			mcPreviousKeyboardState = mcCurrentKeyboardState;
			mcCurrentKeyboardState = Keyboard.GetState();
			
			// Only the pad for the game's player index is read.
			GamePadState gamepad_state = GamePad.GetState(AskMyAvatarGame.GetPlayerIndex());
			
			mcPreviousButtonState = mcCurrentButtonState;
			mcCurrentButtonState = gamepad_state;
			
			// wait for the controller to center the left joystick before 
			// processing the input
			if ( mcWaitForLeftStickDeadZone )
			{
				// Example: Left at (0.2, -0.4) is inside, so waiting stops and a later push can
				// report; Left at (0.7, 0) leaves the latch false and waiting goes on.
				mcLeftStickWasInDeadZone = 
					( gamepad_state.ThumbSticks.Left.X < LEFT_STICK_DEAD_ZONE && 
							gamepad_state.ThumbSticks.Left.X > -LEFT_STICK_DEAD_ZONE && 
							gamepad_state.ThumbSticks.Left.Y < LEFT_STICK_DEAD_ZONE && 
							gamepad_state.ThumbSticks.Left.Y > -LEFT_STICK_DEAD_ZONE );
				if ( mcLeftStickWasInDeadZone )
				{
					mcWaitForLeftStickDeadZone = false;
				}
			}
			if ( mcWaitForRightStickDeadZone )
			{
				mcRightStickWasInDeadZone = 
					( gamepad_state.ThumbSticks.Right.X < RIGHT_STICK_DEAD_ZONE && 
							gamepad_state.ThumbSticks.Right.X > -RIGHT_STICK_DEAD_ZONE && 
							gamepad_state.ThumbSticks.Right.Y < RIGHT_STICK_DEAD_ZONE && 
							gamepad_state.ThumbSticks.Right.Y > -RIGHT_STICK_DEAD_ZONE );
				if ( mcRightStickWasInDeadZone )
				{
					mcWaitForRightStickDeadZone = false;
				}
			}
		}

		/// <summary>
		/// Makes previous equal current so no edge query fires until a new state is read, and sets
		/// only the left stick back to waiting; the right-stick latch and the repeat timers keep
		/// their values.
		/// </summary>
		public void FlushKeyboardAndController()
		{
			mcPreviousKeyboardState = mcCurrentKeyboardState;
			mcPreviousButtonState = mcCurrentButtonState;

			mcWaitForLeftStickDeadZone = true;
		}

		public bool ButtonIsDown(Buttons button)
		{
			return mcCurrentButtonState.IsButtonDown(button);
		}
		/// <summary>
		/// True only if the button is down and at least fTimeInSeconds have passed since any timed
		/// button query last succeeded, after which the shared timer restarts. Example: with 0.25
		/// at 60 frames a second, a held button answers true about every 15 frames.
		/// </summary>
		public bool ButtonIsDown(Buttons button, float fTimeInSeconds)
		{
			if ( ButtonIsDown(button) && mcButtonInputTimeSpan.TotalSeconds >= fTimeInSeconds )
			{
				mcButtonInputTimeSpan = TimeSpan.Zero;
				return true;
			}
			return false;
		}

		public bool ButtonIsUp(Buttons button)
		{
			return mcCurrentButtonState.IsButtonUp(button);
		}

		/// <summary>
		/// True only on the frame the button goes from up to down; it also marks the player as
		/// using the gamepad, so calling it just to test still changes that flag.
		/// </summary>
		public bool ButtonWasJustPressed(Buttons button)
		{
			bool bButtonWasPressed = false;
			
			bButtonWasPressed = mcCurrentButtonState.IsButtonDown(button) && 
				mcPreviousButtonState.IsButtonDown(button) == false;
			
			if ( bButtonWasPressed )
			{
				AskMyAvatarGame.mUserIsEnteringGameWithKeyboard = false;
			}
			
			return bButtonWasPressed;
		}

		/// <summary>
		/// True on the frame the button goes from down to up; it leaves the input-source flag
		/// unchanged.
		/// </summary>
		public bool ButtonWasJustReleased(Buttons button)
		{
			return mcCurrentButtonState.IsButtonUp(button) && 
					mcPreviousButtonState.IsButtonUp(button) == false;
		}

		/// <summary>
		/// Level test on the state passed in, with no latch, so it stays true every frame the stick
		/// is held.
		/// </summary>
		public bool LeftStickIsPushedUp(GamePadState gamepad)
		{
			return gamepad.ThumbSticks.Left.Y > LEFT_STICK_DEAD_ZONE;
		}
		/// <summary>
		/// The given state must be past the dead zone and the latch from ProcessInput must say the
		/// stick was centred. On success waiting is set again, so ProcessInput clears the latch
		/// next frame while the stick stays out. Example: holding Y at 0.8 gives true once, then
		/// false until Y drops below 0.5 and rises again.
		/// </summary>
		public bool LeftStickWasJustPushedUp(GamePadState gamepad)
		{
			bool was_pushed_up = 
				gamepad.ThumbSticks.Left.Y > LEFT_STICK_DEAD_ZONE && 
				mcLeftStickWasInDeadZone;
			
			if ( was_pushed_up )
			{
				mcWaitForLeftStickDeadZone = true;
				AskMyAvatarGame.mUserIsEnteringGameWithKeyboard = false;
			}
			
			return was_pushed_up;
		}

		public bool LeftStickIsPushedDown(GamePadState gamepad)
		{
			return gamepad.ThumbSticks.Left.Y < -LEFT_STICK_DEAD_ZONE;
		}
		/// <summary>
		/// All four left-stick directions share one latch, so after any of them fires none fires
		/// again until the stick recentres.
		/// </summary>
		public bool LeftStickWasJustPushedDown(GamePadState gamepad)
		{
			bool was_pushed_down = 
				gamepad.ThumbSticks.Left.Y < -LEFT_STICK_DEAD_ZONE && 
				mcLeftStickWasInDeadZone;
				
			if ( was_pushed_down )
			{
				mcWaitForLeftStickDeadZone = true;
				AskMyAvatarGame.mUserIsEnteringGameWithKeyboard = false;
			}

			return was_pushed_down;
		}

		public bool LeftStickIsPushedLeft(GamePadState gamepad)
		{
			return gamepad.ThumbSticks.Left.X < -LEFT_STICK_DEAD_ZONE;
		}
		public bool LeftStickWasJustPushedLeft(GamePadState gamepad)
		{
			bool was_pushed_left = 
				gamepad.ThumbSticks.Left.X < -LEFT_STICK_DEAD_ZONE && 
				mcLeftStickWasInDeadZone;
				
			if ( was_pushed_left )
			{
				mcWaitForLeftStickDeadZone = true;
				AskMyAvatarGame.mUserIsEnteringGameWithKeyboard = false;
			}
			return was_pushed_left;
		}


		public bool LeftStickIsPushedRight(GamePadState gamepad)
		{
			return gamepad.ThumbSticks.Left.X > LEFT_STICK_DEAD_ZONE;
		}
		public bool LeftStickWasJustPushedRight(GamePadState gamepad)
		{
			bool was_pushed_right = 
				gamepad.ThumbSticks.Left.X > LEFT_STICK_DEAD_ZONE && 
				mcLeftStickWasInDeadZone;
				
			if ( was_pushed_right )
			{
				mcWaitForLeftStickDeadZone = true;
				AskMyAvatarGame.mUserIsEnteringGameWithKeyboard = false;
			}
			return was_pushed_right;
		}

		public bool RightStickIsPushedUp(GamePadState gamepad)
		{
			return gamepad.ThumbSticks.Right.Y > RIGHT_STICK_DEAD_ZONE;
		}
		/// <summary>
		/// The right stick has its own latch, separate from the left one, so a push on one stick
		/// never blocks the other.
		/// </summary>
		public bool RightStickWasJustPushedUp(GamePadState gamepad)
		{
			bool was_pushed_up = 
				gamepad.ThumbSticks.Right.Y > RIGHT_STICK_DEAD_ZONE && 
				mcRightStickWasInDeadZone;
				
			if ( was_pushed_up )
			{
				mcWaitForRightStickDeadZone = true;
				AskMyAvatarGame.mUserIsEnteringGameWithKeyboard = false;
			}
			return was_pushed_up;
		}

		public bool RightStickIsPushedDown(GamePadState gamepad)
		{
			return gamepad.ThumbSticks.Right.Y < -RIGHT_STICK_DEAD_ZONE;
		}
		public bool RightStickWasJustPushedDown(GamePadState gamepad)
		{
			bool was_pushed_down = 
				gamepad.ThumbSticks.Right.Y < -RIGHT_STICK_DEAD_ZONE && 
				mcRightStickWasInDeadZone;

			if ( was_pushed_down )
			{
				mcWaitForRightStickDeadZone = true;
				AskMyAvatarGame.mUserIsEnteringGameWithKeyboard = false;
			}
			return was_pushed_down;
		}

		public bool RightStickIsPushedLeft(GamePadState gamepad)
		{
			return gamepad.ThumbSticks.Right.X < -RIGHT_STICK_DEAD_ZONE;
		}
		public bool RightStickWasJustPushedLeft(GamePadState gamepad)
		{
			bool was_pushed_left = 
				gamepad.ThumbSticks.Right.X < -RIGHT_STICK_DEAD_ZONE && 
				mcRightStickWasInDeadZone;
				
			if ( was_pushed_left )
			{
				mcWaitForRightStickDeadZone = true;
				AskMyAvatarGame.mUserIsEnteringGameWithKeyboard = false;
			}
			return was_pushed_left;
		}

		public bool RightStickIsPushedRight(GamePadState gamepad)
		{
			return gamepad.ThumbSticks.Right.X > RIGHT_STICK_DEAD_ZONE;
		}
		public bool RightStickWasJustPushedRight(GamePadState gamepad)
		{
			bool was_pushed_right = 
				gamepad.ThumbSticks.Right.X > RIGHT_STICK_DEAD_ZONE && 
				mcRightStickWasInDeadZone;
				
				
			if ( was_pushed_right )
			{
				mcWaitForRightStickDeadZone = true;
				AskMyAvatarGame.mUserIsEnteringGameWithKeyboard = false;
			}
			
			return was_pushed_right;
		}

		// Set amount to 0.0f to stop vibration
		// Duration is in seconds; the amounts are applied every frame until it runs out.
		// * Vibration values are left=small vibration, right=large vibration
		// * Vibration values are clamped between 0.0f and 1.0f
		public void SetGamePadVibration(float duration, float left_amount, float right_amount)
		{
			if ( left_amount < 0 )
				left_amount = 0;
			if ( left_amount > 1 )
				left_amount = 1;
			
			if ( right_amount < 0 )
				right_amount = 0;
			if ( right_amount > 1 )
				right_amount = 1;
			
			// The accumulated time is not reset here; UpdateVibration measures the new duration
			// against whatever time it already holds.
			mVibrationDuration = TimeSpan.FromSeconds( duration );
			
			mVibrationAmount[CONTROLLER_TRIGGERS_LEFT] = left_amount;
			mVibrationAmount[CONTROLLER_TRIGGERS_RIGHT] = right_amount;
		}
		/// <summary>
		/// While the accumulated time is below the duration, both strengths are sent again and the
		/// frame time is added; once it reaches the duration, both values go back to zero and the
		/// motors are stopped. Example: 0.5 seconds at 1/60 second per frame keeps the motors on
		/// for about 30 frames. With no vibration set, the stop branch runs and sends zero
		/// strengths every frame.
		/// </summary>
		private void UpdateVibration(GameTime game_time)
		{
			if ( mVibrationDurationAccTime < mVibrationDuration )
			{
				mVibrationDurationAccTime += game_time.ElapsedGameTime;
				GamePad.SetVibration(AskMyAvatarGame.GetPlayerIndex(), mVibrationAmount[CONTROLLER_TRIGGERS_LEFT], mVibrationAmount[CONTROLLER_TRIGGERS_RIGHT]);
			}
			else if ( mVibrationDurationAccTime >= mVibrationDuration )
			{
				mVibrationDurationAccTime = TimeSpan.Zero;
				mVibrationDuration = TimeSpan.Zero;
				GamePad.SetVibration(AskMyAvatarGame.GetPlayerIndex(), 0, 0);
			}
		}

		public bool KeyIsDown(Keys cKey)
		{
			return mcCurrentKeyboardState.IsKeyDown(cKey);
		}
		/// <summary>
		/// Same shared-timer scheme as the timed ButtonIsDown, using the keyboard timer.
		/// </summary>
		public bool KeyIsDown(Keys cKey, float fTimeInSeconds)
		{
			if ( KeyIsDown(cKey) && mcKeyboardInputTimeSpan.TotalSeconds >= fTimeInSeconds )
			{
				mcKeyboardInputTimeSpan = TimeSpan.Zero;
				return true;
			}
			return false;
		}

		public bool KeyIsUp(Keys cKey)
		{
			return mcCurrentKeyboardState.IsKeyUp(cKey);
		}

		/// <summary>
		/// True only on the frame the key goes from up to down; it marks the player as using the
		/// keyboard, and the gamepad and stick edge queries clear that mark.
		/// </summary>
		public bool KeyWasJustPressed(Keys cKey)
		{
			bool bKeyWasPressed = false;
			
			bKeyWasPressed = mcCurrentKeyboardState.IsKeyDown(cKey) && 
				mcPreviousKeyboardState.IsKeyDown(cKey) == false;
			
			if ( bKeyWasPressed )
			{
				AskMyAvatarGame.mUserIsEnteringGameWithKeyboard = true;
			}
			
			return bKeyWasPressed;
		}

		public bool KeyWasJustReleased(Keys cKey)
		{
			return mcCurrentKeyboardState.IsKeyUp(cKey) && 
					mcPreviousKeyboardState.IsKeyUp(cKey) == false;
		}

	}
}
