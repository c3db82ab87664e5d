/*
 * An ObjectEntity that carries no model or scene object of its own. Initialize keeps only the game
 * reference and places the entity at the origin. The content, enable and disable, game-state and
 * per-frame Update overrides all have empty bodies, so the entity does nothing during play.
 */
using SynapseGaming.LightingSystem.Collision;
using SynapseGaming.LightingSystem.Collision.Components;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AskMyAvatar
{
    class AudioCameraObject : ObjectEntity
    {

        /// <summary>
        /// Only the game reference and the position are set here. The scene interface, path and
        /// world matrix arguments are ignored, and Model and SceneObject are cleared to null.
        /// </summary>
        public override void Initialize(AskMyAvatarGame askmyavatar, SceneInterface sceneinterface, string path, Matrix worldmatrix)
        {
            this.AskMyAvatarGame = askmyavatar;

            Model = null;
            SceneObject = null;

            Position = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// SceneObject must be assigned before this is called, because Initialize leaves it null.
        /// </summary>
        public override void SetDefaultObjectVisibilityOptions()
        {
            SceneObject.Visibility = SynapseGaming.LightingSystem.Core.ObjectVisibility.Rendered;
        }

        public override void LoadContent(AskMyAvatarGame askmyavatar, SceneInterface sceneinterface, Matrix worldmatrix)
        {
        }

        public override void UnloadContent()
        {
        }

        public override void Enable()
        {          
        }

        public override void Disable()
        {

        }

        public override void Game_StartNew(GameTime game_time)
        {
        }

        public override void Game_Resume(GameTime game_time)
        {
        }

        public override void Game_StartNewOrResume(GameTime game_time)
        {
        }
        public override void Game_End(GameTime game_time)
        {
        }

        public override void Update(GameTime game_time)
        {
        }
    }
}
