/*
 * Turns gamepad or keyboard input into movement for a physics capsule character, with directions
 * taken relative to a TPSCamera. UpdateThirdPersonInput polls both devices on each call and uses
 * the gamepad when one is connected, otherwise the keyboard. It first fills moveVector with how
 * far to move, then eases the facing direction toward the input. The yaw derived from that
 * direction rebuilds the world matrix, and the move length goes to the physics controller.
 * direction and yaw persist between calls, so each frame's turn starts from the previous one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SynapseGaming.LightingSystem.Collision;
using SynapseGaming.LightingSystem.Collision.Components;

namespace AskMyAvatar
{
    /// <summary>
    /// Takes care of updating the CollidableEntity.
    /// </summary>
    public class PlayerCollider : CollidableEntity
    {

        private const float LEFT_STICK_DEAD_ZONE  = 0.3f;
        private const float RIGHT_STICK_DEAD_ZONE = 0.3f;
        /// <summary>
        /// Facing direction on the XZ plane, kept between calls and eased toward the input. It
        /// starts at zero, so yaw stays unchanged until input first arrives.
        /// </summary>
        public Vector3 direction           = Vector3.Zero;

        /// how fast does he move around?
        private float SPEED_WEIGHT = 8.0f;

        private float yaw;
        public  Vector3 moveVector;
        private KeyboardState keyState;
        private KeyboardState prevKeyState;
        private GamePadState gamePad;
        private GamePadState previousPadState;
        
        public float RotationY
        {
            get { return yaw; }
        }
        
        /// <summary>
        /// Sets up a capsule of mass 5, 0.75 wide and deep and 1 high, that gravity acts on and
        /// that collides as a dynamic mesh. It then attaches the character controller.
        /// </summary>
        public PlayerCollider()
        {
            //set the parameters of the underlying CollidableEntity and the ObjectEntity
            UpdateType = SynapseGaming.LightingSystem.Core.UpdateType.Simple;
            CollisionType = CollisionType.DynamicMesh;
            AffectedByGravity = true;
            Mass = 5;
            HullType = SynapseGaming.LightingSystem.Rendering.HullType.Capsule;
            Width = 0.75f;
            Depth = 0.75f;
            Height = 1f;
            
            //add the controller
            AddController();
        }
        
        public void AddController()
        {
            CharacterControllerComponent controller;

            // Driven by player one with zero smoothing and no jump, crouch or slide speed, so the
            // controller only walks, at up to 2.5.
            controller = new CharacterControllerComponent
                             {
                                 PlayerIndex = PlayerIndex.One,
                                 MovementSmoothing = 0,
                                 JumpSpeed = 0,
                                 MaximumSpeed = 2.5f,
                                 MaximumCrouchSpeed = 0f,
                                 MaximumSlideSpeed = 0
                             };

            Components.Add(controller);
        }
        /// <summary>
        /// Returns the shorter way round the circle between two angles in radians. For 0.1 and 6.1
        /// the direct gap of 6.0 loses to 2π − 6.0 ≈ 0.28, and equal angles give 0. The inputs are
        /// expected to lie within one turn of each other, as Atan2 and WrapAngle values do.
        /// </summary>
        private float AngularDistance(float angle1, float angle2)
        {
            float regular_distance = 0;
            float alternate_distance = 0;
            if (angle1 != angle2)
            {
                regular_distance = Math.Max(angle1, angle2) - Math.Min(angle1, angle2);
                alternate_distance = MathHelper.TwoPi - regular_distance;
            }
            return Math.Min(regular_distance, alternate_distance);
        }

        /// <summary>
        /// Using the GamePad and camera get the current desired direction.
        /// </summary>
        /// <param name="camera">the camera.</param>
        private void UpdateDirectionGamePad(TPSCamera camera)
        {
            Vector3 desired_direction = Vector3.Zero;

            // Input counts only when either stick axis passes 0.3 on its own. This check comes on
            // top of the circular dead zone applied when the state is read.
            if (gamePad.ThumbSticks.Left.X >= LEFT_STICK_DEAD_ZONE ||
                gamePad.ThumbSticks.Left.X <= -LEFT_STICK_DEAD_ZONE ||
                gamePad.ThumbSticks.Left.Y >= LEFT_STICK_DEAD_ZONE ||
                gamePad.ThumbSticks.Left.Y <= -LEFT_STICK_DEAD_ZONE)
            {
                
                Vector3 forward = camera.Forward;
                forward.Y = 0;

                Vector3 right = Vector3.Cross(forward, Vector3.Up);

                // Maps stick X onto the camera's right axis and stick Y onto its backward axis,
                // keeping only X and Z so the result stays flat.
                desired_direction.X = gamePad.ThumbSticks.Left.X * camera.Transform.Right.X + gamePad.ThumbSticks.Left.Y * camera.Transform.Backward.X;
                desired_direction.Z = gamePad.ThumbSticks.Left.X * camera.Transform.Right.Z + gamePad.ThumbSticks.Left.Y * camera.Transform.Backward.Z;

                //Check for zero 
                if (desired_direction != Vector3.Zero)
                {
                    desired_direction.Normalize();
                }
            }
            else
            {
                desired_direction = direction;
            }

            float new_yaw = (float)Math.Atan2(desired_direction.X, desired_direction.Z);

            if (direction != desired_direction)
            {
                // Turns smaller than 2.269 radians (about 130°) are eased by averaging the old and
                // new directions, which closes part of the gap on each call. Larger turns snap
                // straight to the target, because averaging nearly opposite unit vectors gives a
                // tiny or zero vector: for (0,0,1) and (0,0,-1) the mean is zero.
                if (AngularDistance(yaw, new_yaw) < 2.269f)
                {
                    Vector3 new_direction = (direction * 0.5f) + (desired_direction) * 0.5f;

                    if (new_direction != Vector3.Zero)
                    {
                        new_direction.Normalize();
                    }

                    direction = new_direction;
                }
                else
                {
                    direction = desired_direction;
                }
            }
        }
        /// <summary>
        /// Using the Keyboard and camera get the current desired direction.
        /// </summary>
        /// <param name="camera">the camera.</param>
        private void UpdateDirectionKeyboard(TPSCamera camera)
        {
            // Builds a stick-like input from WASD. A wins over D and W wins over S when both are
            // held, and the result then goes through the same camera mapping and easing as the
            // gamepad path.
            Vector3 desired_direction = Vector3.Zero;
            Vector3 desired_direction_in = Vector3.Zero;

            if (keyState.IsKeyDown(Keys.A))
            {
                desired_direction_in.X = -1;
            }
            else if (keyState.IsKeyDown(Keys.D))
            {
                desired_direction_in.X = 1;
            }

            if (keyState.IsKeyDown(Keys.W))
            {
                desired_direction_in.Z = 1;
            }
            else if (keyState.IsKeyDown(Keys.S))
            {
                desired_direction_in.Z = -1;
            }

            if (desired_direction_in != Vector3.Zero)
            {
                Vector3 forward = camera.Forward;
                forward.Y = 0;

                Vector3 right = Vector3.Cross(forward, Vector3.Up);


                desired_direction.X = desired_direction_in.X * camera.Transform.Right.X + desired_direction_in.Z * camera.Transform.Backward.X;
                desired_direction.Z = desired_direction_in.X * camera.Transform.Right.Z + desired_direction_in.Z * camera.Transform.Backward.Z;

                //Check for zero 
                if (desired_direction != Vector3.Zero)
                {
                    desired_direction.Normalize();
                }
            }
            else
            {
                desired_direction = direction;
            }

            float desired_yaw = (float)Math.Atan2(desired_direction.X, desired_direction.Z);

            if (direction != desired_direction)
            {
                if (AngularDistance(yaw, desired_yaw) < 2.269f)
                {
                    Vector3 new_direction = (direction * 0.5f) + (desired_direction) * 0.5f;

                    if (new_direction != Vector3.Zero)
                    {
                        new_direction.Normalize();
                    }

                    direction = new_direction;
                }
                else
                {
                    direction = desired_direction;
                }
            }
        }

        private void HandleGamepadInput(GameTime game_time)
        {
            moveVector = new Vector3(0, 0, 0.0f);

            if (gamePad.ThumbSticks.Left.X >= LEFT_STICK_DEAD_ZONE ||
                gamePad.ThumbSticks.Left.X <= -LEFT_STICK_DEAD_ZONE ||
                gamePad.ThumbSticks.Left.Y >= LEFT_STICK_DEAD_ZONE ||
                gamePad.ThumbSticks.Left.Y <= -LEFT_STICK_DEAD_ZONE)
            {
                float length = gamePad.ThumbSticks.Left.Length();
                // Distance this frame is stick length × elapsed seconds × SPEED_WEIGHT. A full
                // stick over 1/60 s gives 1 × 0.0167 × 8 ≈ 0.13.
                moveVector = new Vector3(0, 0, length * (float)game_time.ElapsedGameTime.TotalSeconds * SPEED_WEIGHT);
            }

            previousPadState = gamePad;
        }

        private void HandleKeyboardInput()
        {
            // Keyboard movement is not scaled by time. Each held axis contributes 1, so W alone
            // gives length 1 and W with A gives about 1.41.
            moveVector = new Vector3(0, 0, 0.0f);

            if (keyState.IsKeyDown(Keys.A))
            {
                moveVector.X = -1;
            }
            else if (keyState.IsKeyDown(Keys.D))
            {
                moveVector.X = 1;
            }

            if (keyState.IsKeyDown(Keys.W))
            {
                moveVector.Z = 1;
            }
            else if (keyState.IsKeyDown(Keys.S))
            {
                moveVector.Z = -1;
            }
        }

        /// <returns>Returns true if the object moved</returns>
        public bool UpdateThirdPersonInput(GameTime game_time, TPSCamera camera, SynapseGaming.LightingSystem.Collision.Controllers.PhysicsMoveCharacterController controller)
        {
            // Both devices are polled on every call. When connected, the gamepad decides both the
            // move amount and the direction, so the two steps always read the same source.
            gamePad = GamePad.GetState(controller.PlayerIndex, GamePadDeadZone.Circular);
            keyState = Keyboard.GetState();

            bool moved = false;

            if (gamePad.IsConnected)
            {
                HandleGamepadInput(game_time);
            }
            else
            {
                HandleKeyboardInput();
            }

            if (gamePad.IsConnected)
            {
                UpdateDirectionGamePad(camera);
            }
            else
            {
                UpdateDirectionKeyboard(camera);
            }

            // Calculate the new current yaw
            if (direction != Vector3.Zero)
            {
                // Atan2(X, Z) measures the angle from +Z toward +X, which matches the rotation
                // CreateRotationY applies below.
                yaw = MathHelper.WrapAngle((float)Math.Atan2(direction.X, direction.Z));
            }

            // Check if we moved and rebuild the world matrix.
            // NOTE: This forces the world matrix to be regenerated
            // with no roll or pitch.
            if (moveVector != Vector3.Zero)
            {
                Vector3 translation = World.Translation;
                // Only the rotation is rebuilt. The previous translation is copied back, so the
                // entity turns in place before the controller moves it.
                Matrix new_world = Matrix.CreateRotationY(yaw);
                new_world.Translation = World.Translation;

                int id = MoveId;
                World = new_world;

                // Only the length of moveVector reaches the controller, passed as the negative
                // second component. Which keys or stick axes produced that length is not passed
                // on.
                controller.Move(new Vector2(0, -moveVector.Length()));

                moved = true;
            }

            return moved;
        }
    }
}
