/*
 * Draws straight lines with a SpriteBatch by rotating and stretching a 1x1 white texture. Init
 * must run once with the graphics device before any DrawLine call. The first draw fills the
 * texture, and any exception turns line drawing off for the rest of the run.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DPSF;
using DPSF.ParticleSystems;

namespace AskMyAvatar
{
    public static class DebugLines
    {
        private static Texture2D _empty_texture;
        /// <summary>
        /// Set once the 1x1 texture has been filled with white; the fill happens on the first draw,
        /// not in Init.
        /// </summary>
        private static bool _set_data = false;

        private static bool mDebugLinesSystemEnabled = true;

        public static void Init(GraphicsDevice device)
        {
            _empty_texture = new Texture2D(device, 1, 1);
        }

        public static void DrawLine(SpriteBatch batch, Color color, Vector2 point1, Vector2 point2)
        {
            DrawLine(batch, color, point1, point2, 0);
        }

        public static void DrawLine(SpriteBatch batch, Color color, Vector2 point1, Vector2 point2, float Layer)
        {
            if (mDebugLinesSystemEnabled)
            {
                try
                {
                    if (_set_data == false)
                    {
                        _empty_texture.SetData(new[] { Color.White });
                        _set_data = true;
                    }
                    // The texture is rotated by the segment's angle and scaled to the segment's
                    // length on X and 1 pixel on Y; from (0,0) to (3,4) that is about 0.927
                    // radians and a 5x1 quad.
                    float angle = (float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X);
                    float length = (point2 - point1).Length();

                    batch.Draw(_empty_texture, point1, null, color,
                                  angle, Vector2.Zero, new Vector2(length, 1),
                                  SpriteEffects.None, Layer);
                }
                catch (Exception e)
                {
                    // Any failure disables every later DrawLine call, including the null texture
                    // seen when Init has not run.
                    mDebugLinesSystemEnabled = false;
                }
            }
        }
    }
}
