/*
 * Declares AfterStopDelegate, a callback type that takes no arguments and returns nothing.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace AskMyAvatar
{
    public delegate void AfterStopDelegate();
}
