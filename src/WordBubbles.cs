/*
 * Draws a bubble texture with a short line of text above each avatar in the avatar manager's list
 * whose word-bubble text is not empty, once that avatar's delay has counted down to zero. Update
 * lowers each pending delay by the frame time; DrawText projects the avatar's position to the
 * screen and draws the bubble with the text centred inside it. Texture size, font and text offset
 * are picked for the current resolution by LoadContent and again by VideoResolutionChanged, so
 * Initialize and LoadContent must run before drawing. Both Update and DrawText do nothing while
 * the system is disabled.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace AskMyAvatar
{
	public class WordBubbles
    {
		private AskMyAvatarGame askmyavatar_game;

		private AvatarManagerBase mAvatarManagerBase;
		/// <summary>
		/// Fixed phrases that _IsWordBubbleTextInSystem checks against; matching is exact and
		/// case-sensitive.
		/// </summary>
		private static readonly string[] mWordBubbleText =
		{
			"Hmmm...",
			"Yum",
			"Sugar!",
			"Yes!",
			"Volume!",
			"Bangin'",
			"Jams",
			"Rockin'",
			"Lame!",
			"Barf !",
			"Mental",
			"Scam!",
			"Ripoff!",
			"Bummer",
			"Ouch!",
			"Arrg!",
			"Yikes!",
			"Warped",
			"Whoa!",
			"Spaz!",
			"Ancient",
			"Oldie",
			"Relic",
			"Vintage",
			"Highest!",
			"Radical!",
			"Fun",
			"Winning",
			"Fire!",
			"Ace!",
			"Gnarly",
			"Boss",
			"Cool!",
			"Mega",
			"Rad",
			"Sweet!",
			"Neato!",
		};
		
		private bool mWordBubbleSystemEnabled = true;

		private const float WORD_BUBBLE_TEXT_OFFSET_Y__LOW_RES = 0.25f; // relative to top of word bubble texture
		private const float WORD_BUBBLE_TEXT_OFFSET_Y__HIGH_RES = 0.3f; // relative to top of word bubble texture
		
		// to better align the bubble with the avatars w/c is a standup
		// vs. the previous behaviour w/c is to float over the avatars if
		// they're a sitdown w/c the Y offset should be removed.
		private float WORD_BUBBLE_TEXTURE_OFFSET_FOR_STANDUPS_Y = 2.2f;
		private float WORD_BUBBLE_TEXTURE_OFFSET_FOR_SITDOWNS_Y = 1.6f;
		private Texture2D mWordBubbleTexture;
		private int mWordBubbleTexture_Height;
		private int mWordBubbleTexture_Width;
		private SpriteFont mWordBubble_FontToUse;
		/// <summary>
		/// Fraction of the drawn bubble height from its top edge down to the top of the text, set
		/// in SetVarsBasedOnResolution.
		/// </summary>
		private float mWordBubbleTextOffset_Y;

		public AskMyAvatarGame AskMyAvatarGame 
		{
			get { return askmyavatar_game; }
			set { askmyavatar_game = value; }
		}

		public void Initialize(
			AskMyAvatarGame askmyavatar, 
			AvatarManagerBase avatar_manager
			)
		{
			this.AskMyAvatarGame = askmyavatar;

			mAvatarManagerBase = avatar_manager;

			mWordBubbleSystemEnabled = true;
		}

		public void LoadContent()
		{
			LoadTexturesBasedOnResolution();
		}

		/// <summary>
		/// Linear search using string equality; it returns false for null or for any text not
		/// listed exactly, including text that differs only in case or spacing.
		/// </summary>
		private bool _IsWordBubbleTextInSystem(string word_bubble_text)
		{
			for ( int index=0; index<mWordBubbleText.Length; index++ )
			{
				if ( mWordBubbleText[index] == word_bubble_text )
				{
					return true;
				}
			}

			return false;
		}

		private void LoadTexturesBasedOnResolution()
		{
			// normal res assets
			AskMyAvatarGame.JustLoadObjectProperly(ref mWordBubbleTexture, @"Textures/WordBubble");
				
			SetVarsBasedOnResolution();
		}

		public void VideoResolutionChanged(bool is_swapping_hi_low_res_textures)
		{
			LoadTexturesBasedOnResolution();
		}

		/// <summary>
		/// Scales the texture's own pixel size to the current resolution, then picks mcFont_12 with
		/// the low-res offset, or mcFont_18 with the high-res offset when hi-def text assets are in
		/// use. It reads mWordBubbleTexture, so the texture must already be loaded.
		/// </summary>
		private void SetVarsBasedOnResolution()
		{
			mWordBubbleTexture_Height = AskMyAvatarGame.CalculateHeightBasedOnResolution_ForHighResTextures(mWordBubbleTexture.Height);
			mWordBubbleTexture_Width = AskMyAvatarGame.CalculateWidthBasedOnResolution_ForHighResTextures(mWordBubbleTexture.Width);

			mWordBubble_FontToUse = AskMyAvatarGame.mcFont_12;
			mWordBubbleTextOffset_Y = WORD_BUBBLE_TEXT_OFFSET_Y__LOW_RES;
			if ( AskMyAvatarGame.ShouldUseHiDefAssets_ForText() )
			{
				mWordBubble_FontToUse = AskMyAvatarGame.mcFont_18;
				mWordBubbleTextOffset_Y = WORD_BUBBLE_TEXT_OFFSET_Y__HIGH_RES;
			}
		}

		/// <summary>
		/// The null check makes a repeated unload harmless; LoadContent must run again before the
		/// next draw.
		/// </summary>
		public void UnloadContent()
		{
			if ( mWordBubbleTexture != null )
			{
				mWordBubbleTexture.Dispose();
				mWordBubbleTexture = null;
			}
		}

		public void Update(GameTime game_time)
		{
			if ( mWordBubbleSystemEnabled )
			{
				UpdateAllWordBubbles(game_time);
			}
		}

		public void DrawText(SpriteBatch sprite_batch)
		{
			if ( mWordBubbleSystemEnabled )
			{
				DrawAllWordBubbles(sprite_batch);
			}
		}

		/// <summary>
		/// A delay of zero means the bubble is showing, so only nonzero delays are counted down,
		/// and each entry is copied out, changed and stored back in the list. Example: 0.5 seconds
		/// at 1/60 second per frame reaches zero after 30 updates, and any overshoot below zero is
		/// clamped so the draw test, which needs exactly zero, passes.
		/// </summary>
		private void UpdateAllWordBubbles(GameTime game_time)
		{
			for ( int index=0; index<mAvatarManagerBase.mAvatars.Count; index++ )
			{
				if ( mAvatarManagerBase.mAvatars[index].mWordBubbleText != "" &&
					mAvatarManagerBase.mAvatars[index].mTimeUntilWordBubbleActive != TimeSpan.Zero )
				{
					AvatarManagerBase.tAvatarInfo temp = mAvatarManagerBase.mAvatars[index];
					temp.mTimeUntilWordBubbleActive -= game_time.ElapsedGameTime;
					if ( temp.mTimeUntilWordBubbleActive <= TimeSpan.Zero )
					{
						temp.mTimeUntilWordBubbleActive = TimeSpan.Zero;
					}
					mAvatarManagerBase.mAvatars[index] = temp;
				}
			}
		}

		public string GetWordBubbleText(
			int avatar_index, 
			int machine_index,
			ref Color text_color
			)
		{	
			return "";
		}

		/// <summary>
		/// Bubbles are drawn in list order, each placed with its top-left corner at the screen
		/// point 2.2 units above the avatar's position.
		/// </summary>
		private void DrawAllWordBubbles(SpriteBatch sprite_batch)
		{
			for ( int index=0; index<mAvatarManagerBase.mAvatars.Count; index++ )
			{
				if ( mAvatarManagerBase.mAvatars[index].mWordBubbleText != "" &&
					mAvatarManagerBase.mAvatars[index].mTimeUntilWordBubbleActive == TimeSpan.Zero )
				{
					Vector3 pos = mAvatarManagerBase.mAvatars[index].mPosition;
					pos.Y += WORD_BUBBLE_TEXTURE_OFFSET_FOR_STANDUPS_Y;

					// Project World coordinates to get screen space coordinates 
					Vector3 projectedPosition;
					
					// The identity world matrix means mPosition is projected as it stands; the
					// result's X and Y are viewport pixels and its Z is depth between the near and
					// far planes.
					projectedPosition = AskMyAvatarGame.GetViewPort().Project(
						pos, 
						AskMyAvatarGame.msProjectionMatrix, 
						AskMyAvatarGame.GetCameraView(), 
						Matrix.Identity
						);
					
					{
						// If vertices are projected beyond the Z of the view frustum, we skip this
						// Prevents the issue where the text is drawn backwards when crossing the point of -Z
						if (projectedPosition.Z >= 0 && projectedPosition.Z <= 1)
						{
							int word_bubble_draw_x = (int) ( projectedPosition.X );
							int word_bubble_draw_y = (int) ( projectedPosition.Y );
						
							// draw the bubble
							Color color;
							color = Color.White;
						
							sprite_batch.Draw(
								mWordBubbleTexture, 
								new Rectangle(
									word_bubble_draw_x, 
									word_bubble_draw_y, 
									mWordBubbleTexture_Width, 
									mWordBubbleTexture_Height
									), 
								null, 
								color
								);
						
							// draw the text in the bubble
							int text_draw_x;
							int text_draw_y;
							Vector2 text_draw_position;
							Vector2 text_dimensions;
						
							// Example: a 128 by 64 bubble at (400, 200) with an offset of 0.3 puts
							// the text top at 200 + 19 = 219 and its centre at x 464, then shifts
							// it left by half the measured text width.
							text_draw_x = word_bubble_draw_x + mWordBubbleTexture_Width / 2;
							text_draw_y = word_bubble_draw_y + (int)(mWordBubbleTexture_Height * mWordBubbleTextOffset_Y);
							text_draw_position = new Vector2(text_draw_x, text_draw_y);
						
							text_dimensions = mWordBubble_FontToUse.MeasureString(mAvatarManagerBase.mAvatars[index].mWordBubbleText);
							// to align the text we need to subtract half the text's width
							text_draw_position.X -= text_dimensions.X / 2 ;
						
							// The bubble itself is drawn untinted in white; only the text takes
							// the avatar's own color.
							color = mAvatarManagerBase.mAvatars[index].mWordBubbleTextColor;

							sprite_batch.DrawString(
								mWordBubble_FontToUse, 
								mAvatarManagerBase.mAvatars[index].mWordBubbleText, 
								text_draw_position, 
								color
								);
						}
					}
				}
			}
		}
	}
}
