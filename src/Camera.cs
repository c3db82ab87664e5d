/*
 * Abstract base for cameras. It holds a position and a view matrix that derived classes must
 * rebuild in Update(elapsed), because the base Position setter only stores the vector and never
 * touches view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AskMyAvatar
{
    //---------------------------------------------------
    public abstract class Camera
    {
        //---------------------------------------------------
        public Matrix View
        { get { return view; } }

        //---------------------------------------------------
        public virtual Vector3 Position
        { get { return position; } set { position = value; } }


        //---------------------------------------------------
        protected Matrix view;
        protected Vector3 position;

        //---------------------------------------------------
        public abstract void Update(float elapsed);
    }
}
