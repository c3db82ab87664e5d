using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using SynapseGaming.LightingSystem.Core;    // Needed for ISceneState
using SynapseGaming.LightingSystem.Rendering;

namespace AskMyAvatar
{
    /// <summary>
    /// Keeps the sky world matrix and a separate ContentManager for sky assets, so those assets can
    /// be unloaded without touching the game's main content.
    /// </summary>
    public class SkyboxManager
    {
        // -----------------------
        // --- For Sky gradient --
        // -----------------------
        Matrix mSkyBoxWorld = Matrix.Identity;

        #region Variables - Reference Pointers
        private AskMyAvatarGame askmyavatar_game;  // Reference Pointer to current game
        public ContentManager mContent_Skybox;
        private Model mSkyBox;      

        #endregion        

        #region Reference Pointer                
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }
        #endregion

        /// <summary>
        /// Starts with no content manager; one is created only by LoadContentManager_SKYBOX. The
        /// sky matrix applies the translation first, then the X and Y rotations, because XNA
        /// multiplies row vectors left to right.
        /// </summary>
        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            AskMyAvatarGame = askmyavatar;

            mContent_Skybox = null;
            
            // --------------------
            // --- Sky Gradation --
            // --------------------
            mSkyBoxWorld = Matrix.CreateTranslation(new Vector3(0.0f, 0.0f, -5.0f)) * Matrix.CreateRotationX(MathHelper.PiOver2 * -1) * Matrix.CreateRotationY(135.0f);
        }
        public void Reset()
        {            
        }

        public void LoadContent()
        {            
        }        

        public void UnloadContent()
        {
            UnloadContentManager_SKYBOX();
        }
       
        #region Load / Unload
        /// <summary>
        /// Creates a manager only when none exists, so repeated calls never replace a live one.
        /// </summary>
        public void LoadContentManager_SKYBOX()
        {
            if (mContent_Skybox == null)
            {
                mContent_Skybox = new ContentManager(AskMyAvatarGame.Services);
                mContent_Skybox.RootDirectory = AskMyAvatarGame.CONTENT_ROOT_DIRECTORY_FOR_SKYBOX;
            }
        }
        /// <summary>
        /// Unloading the manager releases everything loaded through it, so mSkyBox is dropped as
        /// well.
        /// </summary>
        public void UnloadContentManager_SKYBOX()
        {
            if (mContent_Skybox != null)
            {
                mContent_Skybox.Unload();
                mContent_Skybox = null;
            }

            mSkyBox = null;
        }
        #endregion
        #region Functions - Enabling Skybox
        public void EnableSkyboxBasedOnCurrentTime(GameTime game_time)
        {
            // Unload has to come first. Loading first would keep the old manager, and the unload
            // would then leave none.
            UnloadContentManager_SKYBOX();
            LoadContentManager_SKYBOX();            
        }
        #endregion

        /// <summary>
        /// Clears only in free-cam mode, then forces known device states before the scene draws.
        /// </summary>
        public void RenderSky(ISceneState scenestate, GraphicsDeviceManager graphics)
        {
            // -------------------------------
            // --- Clear Last Frame's Screen -
            // -------------------------------
            if (AskMyAvatarGame.IsFreeCamActive() == true)
            {
                graphics.GraphicsDevice.Clear(Color.Black);
            }
            // -------------------
            // --- Draw Sky Box --
            // -------------------
            // this forces a very light blend state update if we were previously rendering alpha (or are for some reason in a bad state)
            graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            // this forces an alpha disable and forces a more aggressive depth stencil state reset            
            graphics.GraphicsDevice.DepthStencilState = DepthStencilState.None;
            // force a culling state setup like we do in shadow system, which will reset any non-standard states caused by calling Skybox.Draw()
            graphics.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            // restore sampler states
            graphics.GraphicsDevice.SamplerStates[0] = SamplerState.AnisotropicClamp;
            // Slot 0 keeps anisotropic clamp; slots 1 through 7 are set to point clamp.
            for (int i = 1; i < 8; i++)
                graphics.GraphicsDevice.SamplerStates[i] = SamplerState.PointClamp;
            
            // Leaves depth testing and writing on for whatever draws next.
            graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
        }

    }



}
