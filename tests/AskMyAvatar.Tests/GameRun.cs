using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using XboxController;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AskMyAvatar.Tests
{
    /// <summary>The real game, started as Program does, stepped frame by frame with the pad stand-in attached.</summary>
    public sealed class GameRun : IDisposable
    {
        public readonly AskMyAvatarGame Game;
        public readonly string SaveDir;

        public GameRun(string gamertag = "Tester", string saveDir = null)
        {
            // A fresh folder per run keeps one test's saves from reaching the next.
            SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "ama-test-" + Guid.NewGuid());
            // Set before the game is built, so that anything reading them during construction sees
            // this run's values.
            Environment.SetEnvironmentVariable("AMA_SAVE_DIR", SaveDir);
            Environment.SetEnvironmentVariable("AMA_GAMERTAG", gamertag);
            SignedInGamer.ResetSession();
            Game = new AskMyAvatarGame();
            VirtualGamePad.Attach(Game);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        public void RunUntil(Func<bool> condition, int maxFrames = 900)
        {
            // The condition is checked before each frame, so no frame runs if it already holds.
            for (int i = 0; i < maxFrames && !condition(); i++)
                Game.RunOneFrame();
            Assert.True(condition(), "condition not reached");
        }

        public void Tap(Buttons button)
        {
            // The button is held three frames and released for three, so the press and the release
            // land on separate updates.
            VirtualGamePad.Press(button);
            Frames(3);
            VirtualGamePad.Release(button);
            Frames(3);
        }

        public void BootToPressStart()
        {
            RunUntil(() => Game.GetGameState() == AskMyAvatarGame.Actions.GAMESTATE_PRESS_START_SCREEN && !Game.IsFadingToBlack() && !Game.IsFadingFromBlack());
        }

        public void EnterGame()
        {
            BootToPressStart();
            // Start is held, not tapped, until the game state and the pause menu both show,
            // however many frames the fade takes.
            VirtualGamePad.Press(Buttons.Start);
            RunUntil(() => Game.GetGameState() == AskMyAvatarGame.Actions.GAMESTATE_GAME && Game.IsPauseMenuEnabled());
            VirtualGamePad.Release(Buttons.Start);
            Frames(3);
        }

        /// <summary>Chooses QUIT in the pause menu and waits for the Press Start screen.</summary>
        public void QuitToPressStart()
        {
            if (!Game.IsPauseMenuEnabled())
                Tap(Buttons.Start);
            Game.mPauseMenu.mCurrentPauseMenuLineSelected = 0;
            Tap(Buttons.DPadDown);
            Tap(Buttons.DPadDown);
            Tap(Buttons.A);
            RunUntil(() => Game.GetGameState() == AskMyAvatarGame.Actions.GAMESTATE_PRESS_START_SCREEN && !Game.IsFadingFromBlack());
        }

        /// <summary>Closes the pause menu the game opens on entry (ANSWER QUESTIONS!).</summary>
        public void StartAnswering()
        {
            EnterGame();
            Tap(Buttons.A);
            RunUntil(() => !Game.IsPauseMenuEnabled() && !Game.IsFadeToBlackSystemActive());
        }

        /// <summary>The nearest other avatar that has a question to ask.</summary>
        public int NearestAvatarWithAQuestion()
        {
            AvatarManagerXbox avatars = Game.mAvatarManager;
            Vector3 player = Game.mPlayerCollider.World.Translation;
            int nearest = -1;
            for (int i = 0; i < avatars.mAvatars.Count; i++)
            {
                // Skips the player's own avatar, inactive avatars and any still waiting to speak
                // again. Returns -1 when none qualifies.
                if (i == avatars.mSignedInPlayerIndex || !avatars.mAvatars[i].IsActive() || avatars.mAvatars[i].mTimeUntilMessageDisplay > TimeSpan.Zero)
                    continue;
                if (nearest < 0 || Vector3.Distance(player, avatars.mAvatars[i].mPosition) < Vector3.Distance(player, avatars.mAvatars[nearest].mPosition))
                    nearest = i;
            }
            return nearest;
        }

        /// <summary>Puts the player a step in front of an avatar and waits for a question; returns the avatar asking it.</summary>
        public int StandNextToAnAvatar()
        {
            int avatar = NearestAvatarWithAQuestion();
            // Offset 0.5 on X and Z, about 0.71 away on the diagonal. Y stays at the player's
            // height, so the player is not moved up or down.
            Vector3 position = Game.mAvatarManager.mAvatars[avatar].mPosition + new Vector3(0.5f, 0f, 0.5f);
            position.Y = Game.mPlayerCollider.World.Translation.Y;
            Game.mPlayerCollider.World = Matrix.CreateTranslation(position);
            RunUntil(() => Game.IsAvatarDialogEnabled(), 60);
            return Game.mAvatarDialog.mAvatarIndex;
        }

        /// <summary>Answers the open question (the first press finishes the text) and continues past the results.</summary>
        public void Answer(Buttons button)
        {
            Tap(button);
            Tap(button);
            Assert.True(Game.IsStatsDialogEnabled());
            Continue();
        }

        /// <summary>Presses A on the results panel until it takes it (the panel waits for the player to read).</summary>
        public void Continue()
        {
            for (int i = 0; i < 60 && Game.IsStatsDialogEnabled(); i++)
                Tap(Buttons.A);
            Assert.False(Game.IsStatsDialogEnabled());
        }

        /// <summary>A private field of the game's own classes, for what the screen alone shows.</summary>
        public static T Field<T>(object owner, string name)
        {
            // GetField finds only non-public instance fields declared on the runtime type itself.
            // A wrong name gives null, and GetValue then throws.
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }

        public void Dispose()
        {
            // MonoGame shuts OpenAL down with each game and cannot start it again in the same process:
            // keep it running from one test's game to the next.
            System.Reflection.FieldInfo audio_state = typeof(Microsoft.Xna.Framework.Audio.SoundEffect).GetField("_systemState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object started = audio_state.GetValue(null);
            // Dispose runs with the state at 0, and the value read before is put back afterwards.
            audio_state.SetValue(null, 0);
            Game.Dispose();
            audio_state.SetValue(null, started);
        }
    }
}
