using System;
using System.IO;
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
            SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "ama-test-" + Guid.NewGuid());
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
            for (int i = 0; i < maxFrames && !condition(); i++)
                Game.RunOneFrame();
            Assert.True(condition(), "condition not reached");
        }

        public void Tap(Buttons button)
        {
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
            VirtualGamePad.Press(Buttons.Start);
            RunUntil(() => Game.GetGameState() == AskMyAvatarGame.Actions.GAMESTATE_GAME && Game.IsPauseMenuEnabled());
            VirtualGamePad.Release(Buttons.Start);
            Frames(3);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
