using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Collision;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;

namespace AskMyAvatar
{
    /// <summary>
    /// Collision body for an avatar. Every setting is fixed in the constructor, so all instances
    /// share the same passive capsule.
    /// </summary>
    public class AvatarCollider : CollidableEntity
    {
        public AvatarCollider() : base()
        {
            // The avatar collider will only be passive. It will not do any bounding so it can update before the physics entities.
            // It tells the phys avatar the proper transform to set in the physics
            UpdateType          = UpdateType.None;               
            CollisionType       = CollisionType.Passive;

            //--------------------------------------------------
            // Chest test dimensions
            AffectedByGravity   = true;
            Mass                = 5.0f;
            // The capsule stands along Y with equal width and depth (0.75), so its footprint is
            // the same size on both horizontal axes.
            HullType            = HullType.CapsuleY;           
            Width               = 0.75f;
            Depth               = 0.75f;
            Height              = 1.0f;
            //--------------------------------------------------
        }
    }
}
