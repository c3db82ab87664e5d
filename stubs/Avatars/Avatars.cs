// Stand-in for the Xbox avatar system (AvatarDescription, AvatarRenderer, AvatarAnimation, in
// Microsoft.Xna.Framework.GamerServices) and for the Custom Avatar Animation sample's data and player.
// Avatars are a renderer: they draw nothing; descriptions, body types and animation timing answer.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType { Female, Male }
    public enum AvatarRendererState { Loading, Ready, Unavailable }

    public enum AvatarAnimationPreset
    {
        Stand3, Stand4, Stand6, FemaleConfused, FemaleIdleCheckNails, FemaleIdleFixShoe, FemaleIdleLookAround,
        FemaleIdleShiftWeight, FemaleLaugh, FemaleShocked, FemaleYawn, MaleConfused, MaleIdleLookAround,
        MaleIdleShiftWeight, MaleIdleStretch, MaleLaugh, MaleSurprised, MaleYawn, Celebrate, Wave, Clap
    }

    public class AvatarDescription
    {
        private AvatarDescription(AvatarBodyType bodyType) { BodyType = bodyType; }

        public AvatarBodyType BodyType { get; }
        public bool IsValid { get { return true; } }

        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription(Random.Shared.Next(2) == 0 ? AvatarBodyType.Female : AvatarBodyType.Male);
        }

        /// <summary>Completes at once and calls back with the gamer's avatar.</summary>
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            // The gamer argument is ignored and a random description is returned, with the
            // callback run before this returns. XNA reads the gamer's own avatar from their
            // profile and completes later.
            IAsyncResult result = Task.FromResult(CreateRandom());
            callback?.Invoke(result);
            return result;
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return ((Task<AvatarDescription>)result).Result;
        }
    }

    public class AvatarRenderer : IDisposable
    {
        public AvatarRenderer(AvatarDescription description, bool useLoadingEffect) { }
        public Matrix Projection { get; set; }
        /// <summary>
        /// This is always Ready here, so no caller waits. The XNA renderer reports Loading until
        /// the avatar's assets are in.
        /// </summary>
        public AvatarRendererState State { get { return AvatarRendererState.Ready; } }
        public void Dispose() { }
    }

    public interface IAvatarAnimation
    {
        TimeSpan CurrentPosition { get; set; }
        TimeSpan Length { get; }
        void Update(TimeSpan elapsedAnimationTime, bool loop);
    }

    /// <summary>Timing of an animation of a nominal length: looping wraps, otherwise it ends there.</summary>
    public class AvatarAnimation : IAvatarAnimation
    {
        public static readonly TimeSpan NominalLength = TimeSpan.FromSeconds(3);

        /// <summary>
        /// Every preset lasts three seconds here. An XNA animation takes its length from the
        /// preset's own data.
        /// </summary>
        public AvatarAnimation(AvatarAnimationPreset preset) : this(NominalLength) { }
        protected AvatarAnimation(TimeSpan length) { Length = length; }

        public TimeSpan CurrentPosition { get; set; }
        public TimeSpan Length { get; }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            TimeSpan position = CurrentPosition + elapsedAnimationTime;
            if (position >= Length)
                position = loop && Length > TimeSpan.Zero ? TimeSpan.FromTicks(position.Ticks % Length.Ticks) : Length;
            CurrentPosition = position;
        }
    }
}

namespace CustomAvatarAnimation
{
    using Microsoft.Xna.Framework.GamerServices;

    public class Keyframe { }
    public class ExpressionKeyframe { }

    public class CustomAvatarAnimationData
    {
        public string Name { get; set; }
        public TimeSpan Length { get; set; }
        public List<Keyframe> Keyframes { get; } = new List<Keyframe>();
        public List<ExpressionKeyframe> ExpressionKeyframes { get; } = new List<ExpressionKeyframe>();
    }

    /// <summary>Reads the animation's name and length in ticks; its keyframes are not kept.</summary>
    public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
    {
        protected override CustomAvatarAnimationData Read(ContentReader input, CustomAvatarAnimationData existing)
        {
            return new CustomAvatarAnimationData { Name = input.ReadString(), Length = TimeSpan.FromTicks(input.ReadInt64()) };
        }
    }

    public class CustomAvatarAnimationPlayer : AvatarAnimation
    {
        public CustomAvatarAnimationPlayer(string name, TimeSpan length, List<Keyframe> keyframes, List<ExpressionKeyframe> expressionKeyframes)
            : base(length) { }
    }
}
