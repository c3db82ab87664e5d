/*
 * Draws one button prompt at a time: the controller-button or key-cap image, the key's text
 * centred on the cap, then the feature's text to its right. LoadContent fills one texture slot per
 * enum member, using a path built from that member's name. Initialize must run before LoadContent,
 * and LoadContent before DrawButton. DrawButton's choice between button and key cap follows the
 * game's keyboard flag on every call.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AskMyAvatar
{
    /// <summary>
    /// Draws the button prompts: the controller's button, or the key cap when the user came in with the keyboard, then the feature's text.
    /// </summary>
    public class ButtonsUI
    {
        /// <summary>
        /// Each member's name is also its texture's file name, and its value is its slot in
        /// mButtonTextures, so Count must stay last.
        /// </summary>
        public enum eButtons
        {
            BUTTON_A = 0,
            BUTTON_B,
            BUTTON_X,
            BUTTON_Y,
            BUTTON_Start,
            BUTTON_UpDown,
            BUTTON_LeftRight,
            Count
        };

        public enum eKeyTextureSize
        {
            KEY_TEXTURE_SIZE__SMALL = 0,
            KEY_TEXTURE_SIZE__MEDIUM,
            Count
        };

        private AskMyAvatarGame askmyavatar_game;

        private Texture2D[] mButtonTextures = new Texture2D[(int)eButtons.Count];
        private Texture2D[] mKeyTextures = new Texture2D[(int)eKeyTextureSize.Count];

        private const int TEXT_SPACING = 8;

        public void Initialize(AskMyAvatarGame askmyavatar)
        {
            askmyavatar_game = askmyavatar;
        }

        public void LoadContent()
        {
            for (int i = 0; i < (int)eButtons.Count; i++)
            {
                // Concatenation turns the enum value into its name: i = 0 gives
                // "Textures/Buttons/BUTTON_A". The slot is passed by ref so that the loader can
                // fill it.
                askmyavatar_game.JustLoadObjectProperly(ref mButtonTextures[i], "Textures/Buttons/" + (eButtons)i);
            }

            for (int i = 0; i < (int)eKeyTextureSize.Count; i++)
            {
                askmyavatar_game.JustLoadObjectProperly(ref mKeyTextures[i], "Textures/Buttons/" + (eKeyTextureSize)i);
            }
        }

        public void UnloadContent()
        {
            // Leaves only empty slots, so DrawButton needs another LoadContent first.
            mButtonTextures = new Texture2D[(int)eButtons.Count];
            mKeyTextures = new Texture2D[(int)eKeyTextureSize.Count];
        }

        public void DrawButton(SpriteBatch sprite_batch, FeaturesInterface.tFeaturesInterfaceInfo feature, int x_pos, int y_pos, Color color)
        {
            SpriteFont font = askmyavatar_game.mcFont_18;
            Texture2D texture = mButtonTextures[(int)feature.mButtonTextureEnum];

            if (askmyavatar_game.mUserIsEnteringGameWithKeyboard)
            {
                texture = mKeyTextures[(int)feature.mKeyTextureSize];
            }

            sprite_batch.Draw(texture, new Vector2(x_pos, y_pos), color);

            // The key string is drawn only over the key cap, never over a controller button.
            if (askmyavatar_game.mUserIsEnteringGameWithKeyboard)
            {
                Vector2 key_size = font.MeasureString(feature.mKeyString);
                // The key text is centred on the cap: a 64x64 cap with text measuring 20x24 puts
                // it at (x_pos + 22, y_pos + 20).
                Vector2 key_pos = new Vector2(x_pos + (texture.Width - key_size.X) / 2, y_pos + (texture.Height - key_size.Y) / 2);
                sprite_batch.DrawString(font, feature.mKeyString, key_pos, color);
            }

            Vector2 text_size = font.MeasureString(feature.mFeatureText);
            // The feature text starts TEXT_SPACING past the image and is centred vertically on it:
            // with x_pos 100 and a 64-wide image it starts at x 172.
            Vector2 text_pos = new Vector2(x_pos + texture.Width + TEXT_SPACING, y_pos + (texture.Height - text_size.Y) / 2);
            sprite_batch.DrawString(font, feature.mFeatureText, text_pos, color);
        }
    }
}
