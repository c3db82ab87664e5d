/*
 * Abstract base for game objects that pair a model with a lighting-system scene object and can act
 * as audio emitters. It stores the game, model, scene object, world matrix and emitter vectors
 * behind plain properties, and it leaves every lifecycle step, from initialize and load through
 * start, resume, end, enable, disable and unload, to subclasses. UpdateAudio is the one behaviour
 * the base supplies: it turns Forward toward the camera.
 */
using System;

using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using SynapseGaming.LightingSystem.Effects;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AskMyAvatar
{
    public abstract class ObjectEntity : IAudioEmitter
    {
        private AskMyAvatarGame askmyavatar_game;
        private Model model;
        private SceneObject sceneobject;
        private Matrix worldmatrix;
        private Vector3 position;
        private Vector3 forward;
        private Vector3 up;
        private Vector3 velocity;

        /// <summary>
        /// Subclasses receive the game, the scene interface, a content path and a starting world
        /// matrix; the base class never calls any of these abstract members itself.
        /// </summary>
        public abstract void Initialize(AskMyAvatarGame askmyavatar, SceneInterface sceneinterface, string path, Matrix worldmatrix);
        public abstract void Update(GameTime game_time);
        public abstract void Game_StartNew(GameTime game_time);
        public abstract void Game_Resume(GameTime game_time);
        public abstract void Game_StartNewOrResume(GameTime game_time);
        public abstract void Game_End(GameTime game_time);
        public abstract void SetDefaultObjectVisibilityOptions();
        public abstract void LoadContent(AskMyAvatarGame askmyavatar, SceneInterface sceneinterface, Matrix worldmatrix);
        public abstract void UnloadContent();
        public abstract void Enable();
        public abstract void Disable();

        #region Properties
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }

        public Model Model
        {
            get { return model; }
            set { model = value; }
        }

        public SceneObject SceneObject
        {
            get { return sceneobject; }
            set { sceneobject = value; }
        }

        public Matrix WorldMatrix
        {
            get { return worldmatrix; }
            set { worldmatrix = value; }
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

        /// <summary>
        /// Only this class or a subclass can set Velocity; the base leaves it zero.
        /// </summary>
        public Vector3 Velocity
        {
            get { return velocity; }
            protected set { velocity = value; }
        }
        #endregion

        /// <summary>
        /// Sets Forward to the unit vector from this entity toward the camera; an entity at the
        /// origin with the camera at (0,0,10) gets (0,0,1). Position must be set first, and it must
        /// differ from the camera's position.
        /// </summary>
        public void UpdateAudio()
        {
            Forward = this.AskMyAvatarGame.camera.Position - Position;
            Forward = Vector3.Normalize(Forward);
        }
    }
}
