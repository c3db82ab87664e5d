/*
 * Draws a layer of screen-space text: a centred online status line, an extra status panel for two
 * specific gamer tags, optional memory and garbage statistics, and an avatar-loading progress
 * line. Fonts and the HUD origin are picked from the screen size and the hi-def text setting when
 * content loads, and again on each resolution change. The status and loading lines take their
 * alpha from the game's shared selector transparency. The start/resume hooks only clear the
 * menu-button pulse flag, and only for a new game.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AskMyAvatar
{
    //======================================================================
    //
    //======================================================================
    public class HUD
    {
        //----------------------------
        private float ONLINE_MESSAGE_POS_X       = 0.50f;
        /// <summary>
        /// Screen fractions. The online line is centred on 50% width at 90% height. The extra panel
        /// starts at 2% width and 83% height.
        /// </summary>
        private float ONLINE_MESSAGE_POS_Y       = 0.90f;
        private float ONLINE_DEBUG_MESSAGE_POS_X = 0.02f;
        private float ONLINE_DEBUG_MESSAGE_POS_Y = 0.83f;
        //----------------------------
        private const float HUD_POSITION_X  = 0.0f;
        /// <summary>
        /// Both origin fractions are 0, so the top HUD position is the screen's top-left corner at
        /// any resolution.
        /// </summary>
        private const float HUD_POSITION_Y  = 0.0f;
        //----------------------------
        private const int MEM_POS_X         = 30;
        /// <summary>
        /// Pixel offsets for the debug text: 30 from the left edge and 150 up from the bottom edge.
        /// </summary>
        private const int MEM_POS_Y         = 150;
        //----------------------------


        //----------------------------
        private AskMyAvatarGame askmyavatar_game;
        //----------------------------
        private PlayField mPlayField;


        //----------------------------
        private SpriteFont mFontToUse_1, mFontToUse_2;
        //----------------------------
        private int mTopHUD_PositionY;
        /// <summary>
        /// Set from the screen size in SetVarsBasedOnResolution and recomputed whenever the
        /// resolution changes.
        /// </summary>
        private int mTopHUD_PositionX;
        //----------------------------
        public bool mPulseMenuHUDbutton;











        //--------------------------------------------------------------
        public AskMyAvatarGame AskMyAvatarGame { get { return askmyavatar_game; } set { askmyavatar_game = value; } }
        //--------------------------------------------------------------


        //======================================================================
        //
        //======================================================================
        public void Initialize( AskMyAvatarGame askmyavatar, 
                                PlayField play_field)
        {
            //--------------------------------------------------------------
            this.AskMyAvatarGame   = askmyavatar;
            //----------------------------
            mPlayField    = play_field;
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            Init();
            //--------------------------------------------------------------
        }


        //--------------------------------------------------------------
        // Assume valid _gScreenSize values have been set
        //--------------------------------------------------------------
        private void SetVarsBasedOnResolution()
        {
            //--------------------------------------------------------------
            mFontToUse_1               = this.AskMyAvatarGame.mcFont_18;
            // Hi-def text moves each font up one size. The first font goes from 18 to 24, and the
            // second from 24 to 36.
            if (AskMyAvatarGame.ShouldUseHiDefAssets_ForText())
            {
                mFontToUse_1           = this.AskMyAvatarGame.mcFont_24;	
            }
            //----------------------------
            mFontToUse_2               = this.AskMyAvatarGame.mcFont_24;
            if (AskMyAvatarGame.ShouldUseHiDefAssets_ForText())
            {
                mFontToUse_2           = this.AskMyAvatarGame.mcFont_36;
            }
            //--------------------------------------------------------------
            mTopHUD_PositionX          = (int)(0 + (AskMyAvatarGame.gScreenSize_Width  * HUD_POSITION_X));
            // With both fractions at 0, these come out as 0 whatever the screen size.
            mTopHUD_PositionY          = (int)(0 + (AskMyAvatarGame.gScreenSize_Height * HUD_POSITION_Y));
            //--------------------------------------------------------------
        }


        //--------------------------------------------------------------
        // Init()
        //--------------------------------------------------------------
        private void Init()
        {
        }
        //--------------------------------------------------------------


        //======================================================================
        //
        //======================================================================
        #region DRAWING RELATED FUNCS
        //--------------------------------------------------------------
        // LoadContent()
        //--------------------------------------------------------------
        public void LoadContent ()
        {
            // Loading content only recomputes fonts and positions. The HUD holds no textures, so
            // UnloadContent has nothing to free.
            LoadContentBasedOnResolution();
        }


        //--------------------------------------------------------------
        // LoadContentBasedOnResolution()
        //--------------------------------------------------------------
        private void LoadContentBasedOnResolution ()
        {
            // Assumes the game's screen size is already set, because the positions are derived
            // from it.
            SetVarsBasedOnResolution();
        }


        //======================================================================
        // Ultimately, everything just does a "basic" LoadContent() and gets stuff again from eStorage
        //======================================================================
        public void VideoResolutionChanged (bool is_swapping_hi_low_res_textures)
        {
            // Recomputes fonts and positions for the new screen size. The flag does not change
            // what happens.
            LoadContentBasedOnResolution();
        }


        //--------------------------------------------------------------
        // UnloadContent()
        //--------------------------------------------------------------
        public void UnloadContent()
        {

        }
        #endregion
        //======================================================================






        //--------------------------------------------------------------
        // DrawText()
        //--------------------------------------------------------------
        public void DrawText(SpriteBatch sprite_batch)
        {

            //--------------------------------------------------------------
            DisplaySignedInInfo_InMenus(sprite_batch);
            //--------------------------------------------------------------

            //--------------------------
            DrawDebugInfo(sprite_batch);
            //--------------------------

            //--------------------------------------------------------------
            // AVATARS ARE LOADING! SET SOMETHING SO USERS KNOW ISN'T HUNG A BIT
            //                      LIST CURRENT FRIEND'S NAME?
            //--------------------------------------------------------------
            if (AskMyAvatarGame.mAvatarManager.mAvatarLoader.mAvatarsHaveBeenLoaded == false 
                && AskMyAvatarGame.Get_IsPlayerAllowedToSeeDetailedOnlineInfo())
            {
                //..........................
                string tempString =   "AVATARS LOADING:" 
                                    +  "\nAvatars = " + AskMyAvatarGame.mAvatarManager.mAvatars.Count
                                    +  ", mCurrentFriendIndex = "   + AskMyAvatarGame.mAvatarManager.mAvatarLoader.mCurrentFriendIndex
                                    +  ", mCurrentFriendsName = "   + AskMyAvatarGame.mAvatarManager.mAvatarLoader.mCurrentFriendsName          + "\n"
                                    + (AskMyAvatarGame.mAvatarManager.mAvatarLoader.mAvatarLoadingState).ToString();

                //..........................
                float tempYpos_1 = (AskMyAvatarGame.gScreenSize_Height * 0.70f);
                // Anchored at mid-width and 70% height. The X then moves left by half the measured
                // width to centre the block. At 1280 wide, a 400-pixel string starts at
                // 640-200=440.
                float tempXpos_1 = (AskMyAvatarGame.gScreenSize_Width  / 2f);
                Vector2 tempSize_1 = AskMyAvatarGame.mcFont_12.MeasureString(tempString);
                Vector2 tempPos_1 = new Vector2(tempXpos_1, tempYpos_1);
                tempPos_1.X -= (tempSize_1.X / 2f);
                Color tempColor = Color.White;
                // Alpha comes from the game's selector transparency, so this line shares that
                // fade.
                tempColor.A = (byte)(AskMyAvatarGame.Get_mFESelectorTransparency());

                //..........................
                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, 
                                       AskMyAvatarGame.mcFont_12, tempString,
                                       tempPos_1, tempColor);
            }
            //--------------------------------------------------------------
        }


        //--------------------------------------------------------------
        // DisplaySignedInInfo_InMenus
        //--------------------------------------------------------------
        private void DisplaySignedInInfo_InMenus(SpriteBatch sprite_batch)
        {
            //--------------------------------------------------------------
            string tempOnlineMessageString = AskMyAvatarGame.GetOnlineSystemMessage();
            //----------------------------
            int tempPosX = (int)(AskMyAvatarGame.gScreenSize_Width * ONLINE_MESSAGE_POS_X);
            // Anchor for the centred online line. At 1280x720 it is (640, 648) before centring.
            int tempPosY = (int)(AskMyAvatarGame.gScreenSize_Height * ONLINE_MESSAGE_POS_Y);
            //--------------------------------------------------------------
            if (tempOnlineMessageString != "" && tempOnlineMessageString[0] == '\n')
            {
                tempOnlineMessageString.Insert(0, "");
            }
            //--------------------------------------------------------------
            Color color = Color.White;
            // Uses the same shared alpha as the avatar-loading line, so both status lines fade
            // together.
            color.A = (byte)(AskMyAvatarGame.Get_mFESelectorTransparency());
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            Vector2 StringSize = AskMyAvatarGame.mcFont_12.MeasureString(tempOnlineMessageString);
            // Centres horizontally by moving left half the measured width. A 300-pixel message at
            // 1280 wide starts at 640-150=490.
            tempPosX -= (int)(0.5f * StringSize.X);		
            //--------------------------------------------------------------


            //--------------------------------------------------------------
            Vector2 stringPosition = new Vector2 (tempPosX, tempPosY);
            //--------------------------------------------------------------
            AskMyAvatarGame.DrawStringWithShadow(sprite_batch, 
                                   AskMyAvatarGame.mcFont_12, tempOnlineMessageString,
                                   stringPosition, color);
            //--------------------------------------------------------------


            //--------------------------------------------------------------
            if (   AskMyAvatarGame.GetSignedInGamerTag() == "DevTesterExample" 
                || AskMyAvatarGame.GetSignedInGamerTag() == "DevServerExample")
            {
                //--------------------------------------------------------------
                tempPosX = (int)(AskMyAvatarGame.gScreenSize_Width  * ONLINE_DEBUG_MESSAGE_POS_X);
                // Reached only for the two gamer tags tested above. The panel is left-aligned
                // instead of centred, and its text is rebuilt from empty on each frame.
                tempPosY = (int)(AskMyAvatarGame.gScreenSize_Height * ONLINE_DEBUG_MESSAGE_POS_Y);
                //----------------------------
                tempOnlineMessageString = "";
                //--------------------------------------------------------------
                string tempSync;
                // Defaults to Enabled and changes to Disabled only when the sync manager reports
                // it is off.
                tempSync = "Enabled";
                if (AskMyAvatarGame.IsSyncManagerEnabled() == false)
                {
                    tempSync = "Disabled";
                }
                //--------------------------------------------------------------
                tempOnlineMessageString += "\nSync Manager: " + tempSync;

                //--------------------------------------------------------------
                tempOnlineMessageString += "\nConnected To: " + AskMyAvatarGame.GetServerName();


                //--------------------------------------------------------------
                string temp2 = AskMyAvatarGame.GetOnlineSystemMessage_Detailed();


                //--------------------------------------------------------------
                if (temp2 != "" && temp2[0] == '\n')
                {
                    temp2.Insert(0, "");
                }
                //----------------------------
                tempOnlineMessageString += ("\n" + temp2);
                //--------------------------------------------------------------


                //--------------------------------------------------------------
                stringPosition = new Vector2 (tempPosX, tempPosY);
                //--------------------------------------------------------------
                AskMyAvatarGame.DrawStringWithShadow(sprite_batch, 
                                       AskMyAvatarGame.mcFont_12, tempOnlineMessageString,
                                       stringPosition, Color.Gray);
                //--------------------------------------------------------------
            }
        }


        //--------------------------------------------------------------
        // DrawDebugInfo
        //--------------------------------------------------------------
        private void DrawDebugInfo(SpriteBatch sprite_batch)
        {
            //--------------------------------------------------------------
            if (AskMyAvatarGame.IsShowDebugInfo() == false)
            {
                // Debug statistics are opt-in. Nothing below runs, including the garbage
                // statistics update, unless debug info is shown.
                return;
            }
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            Vector2 Pos = new Vector2 (MEM_POS_X, AskMyAvatarGame.gScreenSize_Height - MEM_POS_Y);
            //----------------------------
			AskMyAvatarGame.GarbageCollectionStatsUpdate();
            //----------------------------
			AskMyAvatarGame.mcSpriteBatch.DrawString(
                        AskMyAvatarGame.mcFont_12, 
                        "GC KB Allocated: " + (GC.GetTotalMemory(false) / 1024f).ToString("0.0", System.Globalization.CultureInfo.CurrentCulture), 
                        Pos, Color.Yellow);
			//----------------------------
			Pos.Y += 20;
			// Sits 20 pixels below the first line, so at 720 height the lines are at y 570 and
			// 590. Both draw through the game's mcSpriteBatch, which must be between Begin and End
			// here. The first line reports GC.GetTotalMemory(false) in KB to one decimal place,
			// without forcing a collection.
			AskMyAvatarGame.mcSpriteBatch.DrawString(
                        AskMyAvatarGame.mcFont_12, 
                        "Avg Garbage Per Update (KB): " + (AskMyAvatarGame._garbageAverageCreatedPerUpdateInKB.ToString("0.000", System.Globalization.CultureInfo.CurrentCulture)),
                        Pos, Color.Yellow);
            //--------------------------------------------------------------
        }





        //--------------------------------------------------------------
        //
        //--------------------------------------------------------------
        public void Game_StartNew(GameTime game_time)
        {
            // Runs the shared start/resume step, then clears the menu-button pulse flag.
            // Game_Resume does not clear it, so a resumed game keeps the flag's value.
            Game_StartNewOrResume(game_time);

            //----------------------------
            mPulseMenuHUDbutton = false;
            //--------------------------------------------------------------
        }
        //--------------------------------------------------------------


        //--------------------------------------------------------------
        //
        //--------------------------------------------------------------
        public void Game_Resume(GameTime game_time)
        {
            Game_StartNewOrResume(game_time);
        }
        //--------------------------------------------------------------


        //--------------------------------------------------------------
        //
        //--------------------------------------------------------------
        public void Game_StartNewOrResume(GameTime game_time)
        {
        }
        //--------------------------------------------------------------
    }
}
