// Stand-in for the SunBurn engine (SynapseGaming.LightingSystem.*), a commercial renderer and scene
// engine no registry serves. It draws nothing; it keeps the scene graph the game submits, answers what
// the game reads back (names, World, Visibility, bounds) and moves the character controller.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Collision.Components;
using SynapseGaming.LightingSystem.Collision.Controllers;
using SynapseGaming.LightingSystem.Rendering;

namespace SynapseGaming.LightingSystem.Core
{
    public enum DetailPreference { Off, Low, Medium, High }
    public enum SamplingPreference { Point, Bilinear }
    public enum SystemStatisticCategory { Miscellaneous, FrameRateCounter }
    public enum UpdateType { None, Simple, Dynamic, Automatic }

    [Flags]
    public enum ObjectVisibility
    {
        None = 0, Rendered = 1, CastShadows = 2, RenderedAndCastShadows = 3,
        Visible = Rendered, PrimaryCaster = CastShadows, SecondaryCaster = CastShadows
    }

    public interface IQuery<T> { void FindFast(List<T> results); }
    public interface IManagerService { }
    public interface ISceneState { Matrix View { get; } Matrix Projection { get; } }
    public interface IEditor { bool EditorAttached { get; } }

    /// <summary>Loads content through the ContentManager that read the repository.</summary>
    public class ContentRepository : IDisposable
    {
        private ContentManager mContent;
        public ContentRepository(ContentManager content) { mContent = content; }
        public T Load<T>(string name) { return mContent.Load<T>(name.Replace('\\', '/')); }
        /// <summary>
        /// Clear and Dispose do nothing here, while SunBurn's repository releases what it loaded.
        /// </summary>
        public void Clear() { }
        public void Dispose() { }
    }

    public class ContentRepositoryReader : ContentTypeReader<ContentRepository>
    {
        protected override ContentRepository Read(ContentReader input, ContentRepository existing)
        {
            return new ContentRepository(input.ContentManager);
        }
    }

    public class SceneEnvironment
    {
        public float VisibleDistance { get; set; }
        public bool FogEnabled { get; set; }
    }

    public class SceneEnvironmentReader : ContentTypeReader<SceneEnvironment>
    {
        protected override SceneEnvironment Read(ContentReader input, SceneEnvironment existing)
        {
            return new SceneEnvironment { VisibleDistance = input.ReadSingle(), FogEnabled = input.ReadBoolean() };
        }
    }

    public class SystemPreferences
    {
        public DetailPreference EffectDetail { get; set; }
        public DetailPreference PostProcessingDetail { get; set; }
        public DetailPreference ShadowDetail { get; set; }
        public float ShadowQuality { get; set; }
        public SamplingPreference TextureSampling { get; set; }
        public int MaxAnisotropy { get; set; }
    }

    public class SceneState : ISceneState
    {
        public Matrix View { get; private set; }
        public Matrix Projection { get; private set; }
        public void BeginFrameRendering(Matrix view, Matrix projection, GameTime gameTime, SceneEnvironment environment, FrameBuffers frameBuffers, bool renderingToScreen)
        {
            View = view;
            Projection = projection;
        }
        public void EndFrameRendering() { }
    }

    public class SunBurnCoreSystem
    {
        public SunBurnCoreSystem(IServiceProvider services, ContentManager content) { }
        public void Unload() { }
    }

    /// <summary>SunBurn's own logo is not shown: the display is complete at once.</summary>
    public class SplashScreenGameComponent : GameComponent
    {
        public SplashScreenGameComponent(Game game) : base(game) { }
        public static bool DisplayComplete { get { return true; } }
    }

    public static class SystemConsole
    {
        public static void Render(SystemStatisticCategory category, bool visible, bool showMemory, Vector2 position, Vector2 scale, Color color, GameTime gameTime) { }
    }

    public class ObjectManager : IQuery<SceneEntity>
    {
        private List<SceneEntity> mEntities = new List<SceneEntity>();

        public void Submit(SceneEntity entity)
        {
            mEntities.Add(entity);
            if (entity.Controller != null)
                PhysicsMoveCharacterController.CharacterControllers.Add(entity.Controller);
        }
        public void Submit(Scene scene) { foreach (SceneEntity entity in scene.Entities) Submit(entity); }
        public void Remove(SceneEntity entity)
        {
            mEntities.Remove(entity);
            PhysicsMoveCharacterController.CharacterControllers.Remove(entity.Controller);
        }
        public void Clear() { while (mEntities.Count > 0) Remove(mEntities[0]); }
        public void Unload() { Clear(); }
        public void Optimize() { }
        public void FindFast(List<SceneEntity> results) { results.AddRange(mEntities); }

        internal void Update(float elapsed)
        {
            foreach (SceneEntity entity in mEntities)
                if (entity.Controller != null)
                    entity.Controller.Apply(entity, elapsed);
        }
    }

    public class LightManager
    {
        private List<Scene> mScenes = new List<Scene>();
        public void Submit(Scene scene) { mScenes.Add(scene); }
        public void Clear() { mScenes.Clear(); }
        public void Unload() { mScenes.Clear(); }
    }

    public class AvatarManager
    {
        private List<Avatar> mAvatars = new List<Avatar>();
        public void Submit(Avatar avatar) { mAvatars.Add(avatar); }
        public void Remove(Avatar avatar) { mAvatars.Remove(avatar); }
    }

    public class ResourceManager
    {
        private List<IDisposable> mResources = new List<IDisposable>();
        public void AssignOwnership(IDisposable resource) { mResources.Add(resource); }
        internal void Unload() { foreach (IDisposable resource in mResources) resource.Dispose(); mResources.Clear(); }
    }

    /// <summary>The scene's front end. Rendering a frame clears it to a plain sky; nothing is drawn.</summary>
    public class SceneInterface
    {
        private List<IManagerService> mManagers = new List<IManagerService>();
        private IGraphicsDeviceService mGraphics;

        public SceneInterface(IGraphicsDeviceService graphics) { mGraphics = graphics; }

        public ObjectManager ObjectManager { get; } = new ObjectManager();
        public LightManager LightManager { get; } = new LightManager();
        public AvatarManager AvatarManager { get; } = new AvatarManager();
        public ResourceManager ResourceManager { get; } = new ResourceManager();
        public BaseRenderManager RenderManager { get; } = new BaseRenderManager();
        public IEditor Editor { get { return null; } }
        public bool ShowConsole { get; set; }

        public void AddManager(IManagerService manager) { mManagers.Add(manager); }
        public void RemoveManager(IManagerService manager) { mManagers.Remove(manager); }
        /// <summary>
        /// The preferences are ignored here, while SunBurn applies them to its rendering detail.
        /// </summary>
        public void ApplyPreferences(SystemPreferences preferences) { }
        public void BeginFrameRendering(ISceneState sceneState) { mGraphics.GraphicsDevice.Clear(Color.CornflowerBlue); }
        public void EndFrameRendering() { }
        public void Update(GameTime gameTime) { ObjectManager.Update((float)gameTime.ElapsedGameTime.TotalSeconds); }
        public void Clear() { ObjectManager.Clear(); LightManager.Clear(); }
        public void Unload() { Clear(); ResourceManager.Unload(); }
    }
}

namespace SynapseGaming.LightingSystem.Rendering
{
    using SynapseGaming.LightingSystem.Core;

    public enum HullType { Capsule, CapsuleY, Box }

    public class SceneEntity
    {
        private Matrix mWorld = Matrix.Identity;

        public string Name { get; set; } = "";
        public UpdateType UpdateType { get; set; }
        public int MoveId { get; private set; }
        public BoundingBox WorldBoundingBox
        {
            get
            {
                Vector3[] corners = ObjectBoundingBox.GetCorners();
                Vector3.Transform(corners, ref mWorld, corners);
                return BoundingBox.CreateFromPoints(corners);
            }
        }
        internal PhysicsMoveCharacterController Controller;

        public Matrix World
        {
            get { return mWorld; }
            set { mWorld = value; MoveId++; }
        }

        /// <summary>The entity's box in its own space.</summary>
        protected virtual BoundingBox ObjectBoundingBox { get { return new BoundingBox(); } }

        /// <summary>The world box follows World and the object's size on every read.</summary>
        public void CalculateBounds() { }
    }

    public class RenderableMesh
    {
        internal ModelMeshPart Part;
        public Matrix MeshToObject { get; set; } = Matrix.Identity;
        public Matrix World { get; internal set; }
        public Effect Effect { get { return Part.Effect; } }
        public VertexBuffer VertexBuffer { get { return Part.VertexBuffer; } }
        public IndexBuffer IndexBuffer { get { return Part.IndexBuffer; } }
        public int VertexStreamOffset { get { return 0; } }
        public int VertexBase { get { return Part.VertexOffset; } }
        public int VertexCount { get { return Part.NumVertices; } }
        public int ElementStart { get { return Part.StartIndex; } }
        public int PrimitiveCount { get { return Part.PrimitiveCount; } }
        public PrimitiveType PrimitiveType { get { return PrimitiveType.TriangleList; } }
    }

    public class SceneObject : SceneEntity
    {
        private BoundingBox mMeshBounds;

        public List<RenderableMesh> RenderableMeshes { get; } = new List<RenderableMesh>();
        public ObjectVisibility Visibility { get; set; } = ObjectVisibility.RenderedAndCastShadows;

        protected SceneObject(BoundingBox bounds) { mMeshBounds = bounds; }

        public SceneObject(ModelMesh mesh) : this(BoundingBox.CreateFromSphere(mesh.BoundingSphere))
        {
            Name = mesh.Name ?? "";
            foreach (ModelMeshPart part in mesh.MeshParts)
                RenderableMeshes.Add(new RenderableMesh { Part = part });
        }

        protected override BoundingBox ObjectBoundingBox
        {
            get
            {
                if (RenderableMeshes.Count == 0)
                    return mMeshBounds;
                Vector3[] corners = mMeshBounds.GetCorners();
                Matrix mesh_to_object = RenderableMeshes[0].MeshToObject;
                Vector3.Transform(corners, ref mesh_to_object, corners);
                return BoundingBox.CreateFromPoints(corners);
            }
        }
    }

    /// <summary>An Xbox avatar placed in the scene: a standing figure's box, drawn by nobody.</summary>
    public class Avatar : SceneObject
    {
        public Avatar(Microsoft.Xna.Framework.GamerServices.AvatarRenderer avatarRenderer, Microsoft.Xna.Framework.GamerServices.AvatarDescription description)
            : base(new BoundingBox(new Vector3(-0.3f, 0f, -0.3f), new Vector3(0.3f, 1.8f, 0.3f))) { }
        public void ApplyAnimation(Microsoft.Xna.Framework.GamerServices.IAvatarAnimation animation) { }
        public void Update(GameTime gameTime) { }
    }

    public class Scene
    {
        public List<SceneEntity> Entities { get; } = new List<SceneEntity>();
    }

    public class SceneReader : ContentTypeReader<Scene>
    {
        /// <summary>
        /// Reads nothing from the input and returns an empty scene, while SunBurn's reader builds
        /// the scene's entities from the file.
        /// </summary>
        protected override Scene Read(ContentReader input, Scene existing) { return new Scene(); }
    }

    public class BaseRenderManager
    {
        public FillMode RenderFillMode { get; set; }
        /// <summary>
        /// Draws nothing, while SunBurn's render manager draws the submitted scene.
        /// </summary>
        public void Render() { }
    }

    public class DebugRenderManager : IManagerService
    {
        public DebugRenderManager(SceneInterface sceneInterface) { }
    }

    public class FrameBuffers
    {
        /// <summary>
        /// The size and detail arguments are ignored, and no buffers are made.
        /// </summary>
        public FrameBuffers(int width, int height, DetailPreference precision, DetailPreference antialiasing) { }
    }

    public class RenderTargetHelper
    {
        public SystemPreferences Preferences { get; } = new SystemPreferences();
        public ISceneState SceneState { get; } = new SceneState();
    }
}

namespace SynapseGaming.LightingSystem.Effects
{
    public class BaseMaterialEffect : Effect
    {
        protected BaseMaterialEffect(Effect cloneSource) : base(cloneSource) { }
        public Texture2D NormalMapTexture { get; set; }
    }

    public class SasEffect : Effect
    {
        /// <summary>
        /// Built on a fresh BasicEffect, while SunBurn's effect comes from the compiled effect
        /// file.
        /// </summary>
        public SasEffect(GraphicsDevice device) : base(new BasicEffect(device)) { }
        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
    }

    public class SasEffectReader : ContentTypeReader<SasEffect>
    {
        /// <summary>
        /// Reads nothing from the input, so any parameters stored with the effect are lost.
        /// </summary>
        protected override SasEffect Read(ContentReader input, SasEffect existing)
        {
            IGraphicsDeviceService service = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            return new SasEffect(service.GraphicsDevice);
        }
    }
}

namespace SynapseGaming.LightingSystem.Collision
{
    using SynapseGaming.LightingSystem.Rendering;

    public enum CollisionType { Passive, DynamicMesh }

    public class PhysicsManager { }

    public class ComponentCollection
    {
        private CollidableEntity mOwner;
        internal ComponentCollection(CollidableEntity owner) { mOwner = owner; }
        public void Add(object component)
        {
            if (component is CharacterControllerComponent character)
                mOwner.Controller = new PhysicsMoveCharacterController(character);
        }
    }

    public class CollidableEntity : SceneEntity
    {
        public CollidableEntity() { Components = new ComponentCollection(this); }

        public ComponentCollection Components { get; }
        public CollisionType CollisionType { get; set; }
        public HullType HullType { get; set; }
        public bool AffectedByGravity { get; set; }
        public float Mass { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Depth { get; set; }

        protected override BoundingBox ObjectBoundingBox
        {
            get
            {
                Vector3 half = new Vector3(Width, Height, Depth) / 2f;
                return new BoundingBox(-half, half);
            }
        }
    }
}

namespace SynapseGaming.LightingSystem.Collision.Components
{
    public class CharacterControllerComponent
    {
        public PlayerIndex PlayerIndex { get; set; }
        public float MovementSmoothing { get; set; }
        public float JumpSpeed { get; set; }
        public float MaximumSpeed { get; set; }
        public float MaximumCrouchSpeed { get; set; }
        public float MaximumSlideSpeed { get; set; }
    }
}

namespace SynapseGaming.LightingSystem.Collision.Controllers
{
    using SynapseGaming.LightingSystem.Rendering;

    public interface ICharacterController { PlayerIndex PlayerIndex { get; set; } }

    /// <summary>Moves its entity during SceneInterface.Update; no collision response.</summary>
    public class PhysicsMoveCharacterController : ICharacterController
    {
        private CharacterControllerComponent mComponent;
        private Vector2 mMove;

        public static List<ICharacterController> CharacterControllers { get; } = new List<ICharacterController>();

        internal PhysicsMoveCharacterController(CharacterControllerComponent component) { mComponent = component; }

        public PlayerIndex PlayerIndex
        {
            get { return mComponent.PlayerIndex; }
            set { mComponent.PlayerIndex = value; }
        }

        /// <summary>Object-space direction: X right, Y forward. The entity walks that way at MaximumSpeed.</summary>
        public void Move(Vector2 objectSpaceDirection) { mMove = objectSpaceDirection; }

        internal void Apply(SceneEntity entity, float elapsed)
        {
            if (mMove == Vector2.Zero)
                return;
            Matrix world = entity.World;
            Vector3 direction = Vector3.Normalize(world.Right * mMove.X + world.Forward * mMove.Y);
            world.Translation += direction * mComponent.MaximumSpeed * elapsed;
            entity.World = world;
            mMove = Vector2.Zero;
        }
    }
}
