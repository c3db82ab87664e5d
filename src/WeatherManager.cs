using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DPSF.ParticleSystems;

namespace AskMyAvatar
{
    /// <summary>
    /// The park's weather: leaves falling around the camera while the game is played.
    /// </summary>
    public class WeatherManager
    {
        private AskMyAvatarGame askmyavatar_game;
        private LeavesParticleSystem mLeavesParticleSystem;

        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            askmyavatar_game = askmyavatar;
        }

        public void LoadContent()
        {
            mLeavesParticleSystem = new LeavesParticleSystem(askmyavatar_game);
            mLeavesParticleSystem.Texture = askmyavatar_game.mContentRepository.Load<Texture2D>("Textures/Weather/Leaves");
        }

        public void UnloadContent()
        {
            Disable();
            mLeavesParticleSystem = null;
        }

        public void Enable()
        {
            if (!askmyavatar_game.mcParticleSystemManager.ContainsParticleSystem(mLeavesParticleSystem))
            {
                askmyavatar_game.mcParticleSystemManager.AddParticleSystem(mLeavesParticleSystem);
            }
        }

        public void Disable()
        {
            if (askmyavatar_game.mcParticleSystemManager != null)
            {
                askmyavatar_game.mcParticleSystemManager.RemoveParticleSystem(mLeavesParticleSystem);
            }
        }

        public void Update(GameTime game_time)
        {
            mLeavesParticleSystem.mCameraPos = askmyavatar_game.camera.Position;
        }
    }
}
