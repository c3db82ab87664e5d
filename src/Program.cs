using XboxController;

namespace AskMyAvatar
{
    public static class Program
    {
        /// <summary>
        /// The main entry point for the game.
        /// </summary>
        public static void Main(string[] args)
        {
            using (AskMyAvatarGame game = new AskMyAvatarGame())
            {
                VirtualGamePad.Attach(game);
                game.Run();
            }
        }
    }
}
