/*
 * Simulates falling leaves: each new particle gets one of four texture slices, a random start near
 * the emitter, a random tilt and spin, and a slow downward drift. The per-particle update methods
 * move leaves below ground to the end of their life, now and then nudge their velocity and spin,
 * and turn them toward mCameraPos. Wind is set or cleared through one-time particle events queued
 * by AddWindForce and RemoveWindForce.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DPSF.ParticleSystems
{
    class LeavesParticleSystem : DPSF.ParticleSystems.DefaultTexturedQuadTextureCoordinatesParticleSystem
    {
        /// <summary>
        /// Upper bound of the wind force; each particle gets a random fraction of it.
        /// </summary>
        public Vector3 mcMaxWindForce = new Vector3(50, 10, 0);

        /// <summary>
        /// Start positions are divided by this, so the default of 1 leaves them unchanged.
        /// </summary>
        public float PARTICLE_EFFECT_SCALE_MULTIPLIER = 1;
        /// <summary>
        /// Launch velocities are divided by this; larger values make slower leaves.
        /// </summary>
        public float PARTICLE_EFFECT_VELOCITY_MULTIPLIER = 15.0f;

        /// <summary>
        /// Only read when turning leaves toward the camera, so whoever moves the camera must keep
        /// it current.
        /// </summary>
        public Vector3 mCameraPos = Vector3.Zero;

        public LeavesParticleSystem(Game cGame)
            :
            base(cGame)
        {

        }//end leavesparticlesystem

        public void
            InitializeParticleLeaves(
            DPSF.DefaultTextureQuadTextureCoordinatesParticle cParticle
            )
        {
            //Set Texture Coordinates
            switch (RandomNumber.Next(0, 4)) //Choose 1 of 4 possibilities
            {
                // The four cases step the first and third arguments by 32 across a 128-wide range.
                case 0: cParticle.SetTextureCoordinates(0, 0, 32, 128, 128, 128); break;
                case 1: cParticle.SetTextureCoordinates(32, 0, 64, 128, 128, 128); break;
                case 2: cParticle.SetTextureCoordinates(64, 0, 96, 128, 128, 128); break;
                case 3: cParticle.SetTextureCoordinates(96, 0, 128, 128, 128, 128); break;
            }//end switch

            //Set the Position
            Vector3 cStartPosition = this.Emitter.PositionData.Position;
            // Y is replaced, not offset, so the emitter's height does not carry into the start
            // height.
            cStartPosition.Y = RandomNumber.Next(3, 4);
            cStartPosition.X += RandomNumber.Next(-10, 10);
            cStartPosition.Z += RandomNumber.Next(-10, 10);

            cStartPosition = cStartPosition / PARTICLE_EFFECT_SCALE_MULTIPLIER;

            cParticle.Lifetime = 0.0f;
            cParticle.Position = cStartPosition;
            cParticle.Size = 0.3f;
            // Rotating about Z by a random angle up to a full turn gives each leaf its own
            // starting tilt.
            cParticle.Orientation = Orientation3D.Rotate(Matrix.CreateRotationZ(RandomNumber.Between(0, (float)Math.PI*2)), cParticle.Orientation);
            cParticle.Velocity = new Vector3( RandomNumber.Next(-10, 3), RandomNumber.Next(-15, -5), RandomNumber.Next(-10,10));
            // A Y draw of -15 becomes -1 after dividing by 15, and -5 becomes about -0.33.
            cParticle.Velocity = cParticle.Velocity / PARTICLE_EFFECT_VELOCITY_MULTIPLIER;
            cParticle.Acceleration = Vector3.Zero;

            cParticle.RotationalVelocity.Z = RandomNumber.Between((float)-Math.PI / 2, (float)Math.PI / 2);//Rotate it this much per second

            
            return;
        }//edn initializeparticle

        protected void
            UpdateParticleDieOnceGroundIsHit(
            DPSF.DefaultTexturedQuadParticle cParticle,
            float fElapsedTimeInSeconds
            )
        {
            if (cParticle.Position.Y < -1)
            {
                // Lifetime starts at 0 in the initializer, so this jumps a leaf below Y = -1
                // straight to 1.
                cParticle.Lifetime = 1;
            }//end if
            return;
        }//end updateparticledieonceground

        protected void
            UpdateParticleChangeVelocityAndRotation(
            DPSF.DefaultTexturedQuadParticle cParticle,
            float fElapsedTimeInSeconds
            )
        {
            // Only a draw of exactly 50 passes, so the nudge is rare.
            if (RandomNumber.Next(0, 100) == 50)
            {
                Vector3 cNewVelocity = new Vector3(RandomNumber.Next(-3, 3), RandomNumber.Next(-3, 3), RandomNumber.Next(-3, 3));
                // Dividing by 10 keeps each component of the nudge within -0.3 to 0.3.
                cNewVelocity = cNewVelocity / 10;
                cParticle.Velocity = cParticle.Velocity + cNewVelocity;

                cParticle.RotationalVelocity.Z += RandomNumber.Between((float)-Math.PI / 2 / 2, (float)Math.PI / 2 / 2);
            }//end if

            return;
        }//end updateparticlechangevelocityandrotation

        protected void
            UpdateParticleAddWindForce(
            DPSF.DefaultTexturedQuadParticle cParticle,
            float fElapsedTimeInSeconds
            )
        {
            // A draw of 0.5 gives a force of (25, 5, 0) with the default maximum.
            cParticle.ExternalForce = Vector3.Lerp(Vector3.Zero, mcMaxWindForce, RandomNumber.Between(0.1f, 1));
            return;
        }//end updateparticleaddwindforce

        protected void
            UpdateParticleRemoveWindForce(
            DPSF.DefaultTexturedQuadParticle cParticle,
            float fElapsedTimeInSeconds
            )
        {
            cParticle.ExternalForce = Vector3.Zero;
            return;
        }//end updateparticleremovewindforce
        
        public void AddWindForce()
        {
            // Queuing this as a one-time event sets each particle's strength once. It then stays
            // until RemoveWindForce clears it.
            ParticleEvents.AddOneTimeEvent(UpdateParticleAddWindForce);
        }//end addwindforce

        public void RemoveWindForce()
        {
            ParticleEvents.AddOneTimeEvent(UpdateParticleRemoveWindForce);
        }//end removewindforce
        
        protected void
            UpdateParticleOrientationToFaceTheCamera(
            DefaultTexturedQuadParticle cParticle,
            float fElapsedTimeInSeconds
            )
        {
            Vector3 cPartToCamera = mCameraPos - cParticle.Position ;
            cPartToCamera.Normalize();

            // Setting the normal to the direction of the camera keeps the quad facing the viewer.
            cParticle.Normal = cPartToCamera;

            return;
        }//end updateparticleorientationtofacecamera


    }//end class
}//end namespace
