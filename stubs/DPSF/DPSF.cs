// Stand-in for DPSF, the Dynamic Particle System Framework. The manager keeps the particle systems
// added to it and hands on camera position, matrices, updates per second and updates; nothing is drawn.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DPSF.ParticleSystems;

namespace DPSF
{
    public class DefaultTexturedQuadParticle
    {
        public Vector3 Position;
        public Vector3 Velocity;
        public Vector3 Acceleration;
        public Vector3 ExternalForce;
        public Vector3 Normal;
        public Vector3 RotationalVelocity;
        public Quaternion Orientation = Quaternion.Identity;
        public float Lifetime;
        public float Size;
    }

    public class DefaultTextureQuadTextureCoordinatesParticle : DefaultTexturedQuadParticle
    {
        public Rectangle TextureCoordinates;

        public void SetTextureCoordinates(int left, int top, int right, int bottom, int textureWidth, int textureHeight)
        {
            // textureWidth and textureHeight are ignored and the pixel rectangle is kept as is.
            // DPSF divides by them to get normalized texture coordinates.
            TextureCoordinates = new Rectangle(left, top, right - left, bottom - top);
        }
    }

    public static class Orientation3D
    {
        public static Quaternion Rotate(Matrix rotationMatrix, Quaternion orientation)
        {
            return Quaternion.Concatenate(orientation, Quaternion.CreateFromRotationMatrix(rotationMatrix));
        }
    }

    public class RandomNumbers : Random
    {
        public float Between(float min, float max) { return min + (float)NextDouble() * (max - min); }
    }

    public class Position3D { public Vector3 Position; }
    public class ParticleEmitter { public Position3D PositionData = new Position3D(); }

    public delegate void UpdateParticleDelegate(DefaultTexturedQuadParticle particle, float elapsedTimeInSeconds);

    public class ParticleEventManager
    {
        internal List<UpdateParticleDelegate> OneTimeEvents = new List<UpdateParticleDelegate>();
        public void AddOneTimeEvent(UpdateParticleDelegate functionToCall) { OneTimeEvents.Add(functionToCall); }
    }

    public class ParticleSystemManager
    {
        private List<DefaultTexturedQuadTextureCoordinatesParticleSystem> mParticleSystems = new List<DefaultTexturedQuadTextureCoordinatesParticleSystem>();

        public int UpdatesPerSecond { get; set; }

        public bool ContainsParticleSystem(DefaultTexturedQuadTextureCoordinatesParticleSystem system) { return mParticleSystems.Contains(system); }
        public void AddParticleSystem(DefaultTexturedQuadTextureCoordinatesParticleSystem system) { mParticleSystems.Add(system); }
        public void RemoveParticleSystem(DefaultTexturedQuadTextureCoordinatesParticleSystem system) { mParticleSystems.Remove(system); }
        public void DestroyAndRemoveAllParticleSystems() { mParticleSystems.Clear(); }

        public void SetUpdatesPerSecondForAllParticleSystems(int updatesPerSecond)
        {
            foreach (var system in mParticleSystems) system.UpdatesPerSecond = updatesPerSecond;
        }

        public void SetCameraPositionForAllParticleSystems(Vector3 cameraPosition)
        {
            foreach (var system in mParticleSystems) system.CameraPosition = cameraPosition;
        }

        public void SetWorldViewProjectionMatricesForAllParticleSystems(Matrix world, Matrix view, Matrix projection)
        {
            foreach (var system in mParticleSystems) system.SetWorldViewProjectionMatrices(world, view, projection);
        }

        public void UpdateAllParticleSystems(float elapsedSeconds)
        {
            foreach (var system in mParticleSystems) system.Update(elapsedSeconds);
        }

        /// <summary>
        /// This is empty here, so nothing appears on screen. DPSF's manager draws each of its
        /// particle systems.
        /// </summary>
        public void DrawAllParticleSystems() { }
    }
}

namespace DPSF.ParticleSystems
{
    public class DefaultTexturedQuadTextureCoordinatesParticleSystem
    {
        public DefaultTexturedQuadTextureCoordinatesParticleSystem(Game game) { }

        public Texture2D Texture { get; set; }
        public int UpdatesPerSecond { get; set; }
        public Vector3 CameraPosition { get; set; }
        public Matrix World { get; private set; }
        public Matrix View { get; private set; }
        public Matrix Projection { get; private set; }

        protected ParticleEmitter Emitter { get; } = new ParticleEmitter();
        protected RandomNumbers RandomNumber { get; } = new RandomNumbers();
        protected ParticleEventManager ParticleEvents { get; } = new ParticleEventManager();

        public void SetWorldViewProjectionMatrices(Matrix world, Matrix view, Matrix projection)
        {
            World = world;
            View = view;
            Projection = projection;
        }

        /// <summary>No particles are simulated; one-time events are spent.</summary>
        public virtual void Update(float elapsedSeconds) { ParticleEvents.OneTimeEvents.Clear(); }
    }
}
