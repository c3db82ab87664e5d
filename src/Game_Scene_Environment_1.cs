/*
 * Loads the first scene's content once and sorts its scene entities into a working list. Loading
 * starts the game's background loading thread, sets the current environment, creates a content
 * manager rooted at the scene folder, loads the scene repository and its lights, then queries
 * every scene entity. Unnamed entities and a fixed set of scenery names are dropped from the list.
 * The Water object is kept and also stored on the game. Loading ends by creating the player
 * collider and stopping the thread. Unloading clears the list and drops the player collider and
 * the camera's player.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;



namespace AskMyAvatar
{
    //======================================================================
    //
    //======================================================================
    public class Environment_1
    {
        //----------------------------
        private AskMyAvatarGame askmyavatar_game;
        //---------------------------------------
        public Vector3 CAM_POS__MAIN_MENU = new Vector3( 17.5333f, 0.469f, 22.618f );
        //---------------------------------------


        //--------------------------------------------------------------
        public AskMyAvatarGame AskMyAvatarGame { get { return askmyavatar_game; } set { askmyavatar_game = value; } }
        //--------------------------------------------------------------


        //======================================================================
        //
        //======================================================================
        private  EnvironmentManager mEnvironmentManager;
        /// <summary>
        /// After loading, holds the scene entities that are named and not in the scenery set,
        /// including Water. It is public so other code can read it.
        /// </summary>
        public   List<SceneEntity>  mFoundSceneObjects;
        //--------------------------------------------------------------


        //======================================================================
        //
        //======================================================================
        public void Initialize( AskMyAvatarGame askmyavatar, EnvironmentManager environment_manager )
        {
            //--------------------------------------------------------------
            this.AskMyAvatarGame   = askmyavatar;
            //----------------------------
            mEnvironmentManager = environment_manager;
            // Created here and cleared and refilled by the load, so Initialize must run before
            // LoadEnvironment_1.
            mFoundSceneObjects  = new List<SceneEntity>();
            //--------------------------------------------------------------
        }


        //======================================================================
        //
        //======================================================================
        public void LoadEnvironment_1(AskMyAvatarGame askmyavatar, GameTime game_time)
        {
            //--------------------------------------------------------------
            if (this.AskMyAvatarGame.mContentRepository_Scene != null)
            {
                // An existing scene repository means the scene is already loaded, so the call
                // returns at once and starts no thread.
                return;
            }


            //--------------------------------------------------------------
            // GET THIS THREAD GOING AS SOON AS POSSIBLE TO RESOLVE HIGH CPU USAGE WHEN LOADING SCENE
            //--------------------------------------------------------------
            this.AskMyAvatarGame.SetupBackgroundLoadingThread(game_time);
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            mEnvironmentManager.SetCurrentEnvironment(EnvironmentManager.eEnvironments.ENVIRONMENT_1);
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            // If loading a 2nd scene in, need to clear scene and RE-ADD SceneInterface's Objects to it!
            //--------------------------------------------------------------
            bool env_changed = false;
            // env_changed records whether a repository exists at this point. Later it decides
            // whether the environment manager reloads.
            if (this.AskMyAvatarGame.mContentRepository_Scene != null)
            {
                mEnvironmentManager.ClearScene();
                env_changed = true;
            }
            //--------------------------------------------------------------

            //--------------------------------------------------------------
            this.AskMyAvatarGame.mContentManager_Scene = new Microsoft.Xna.Framework.Content.ContentManager(this.AskMyAvatarGame.Services);
            // A separate content manager holds the scene's assets under the Content_Scene_1 root,
            // apart from the game's other content managers.
            this.AskMyAvatarGame.mContentManager_Scene.RootDirectory = "Content_Scene_1";
            // The repository stays set on the game afterwards, and that is what the early return
            // at the top checks.
            this.AskMyAvatarGame.mContentRepository_Scene = this.AskMyAvatarGame.mContentManager_Scene.Load<ContentRepository>("Content_Scene_1");

            //----------------------------
            mEnvironmentManager.Load_EnvironmentSceneLights(this.AskMyAvatarGame.mContentRepository_Scene, AskMyAvatarGame.CONTENT_ROOT_DIRECTORY_FOR_SCENE_1);
            //--------------------------------------------------------------



            //--------------------------------------------------------------
            // Get info to see if there is a :   Water object in the file.
            // (1) If so, don't delete it since we need it,
            // (2) If not, remove SceneEntity's that have "" as the Name value
            // -- Adding to or removing from a list while going through it with foreach breaks the loop,
            //    so a separate List<SceneEntity> collects the entries to remove from the master list afterwards.
            //--------------------------------------------------------------
            List<SceneEntity> fake_colliders = new List<SceneEntity>();
            // Cleared before the query, so entities from an earlier load are not carried over.
            mFoundSceneObjects.Clear();
            //----------
            ((IQuery<SceneEntity>)this.AskMyAvatarGame.mSceneInterface.ObjectManager).FindFast(mFoundSceneObjects);

            
            //--------------------------------------------------------------
            foreach (SceneEntity obj in mFoundSceneObjects)
            {
                // Unnamed entities are queued for removal and skip the checks below.
                if (obj.Name=="")
                {
                    fake_colliders.Add(obj);
                    continue;
                }


                //----------------------------
                SceneObject so = (SceneObject)obj;

                //--------------------------------------------------------------
                if (so.Name=="Water")
                {
                    // Named entities are cast directly to SceneObject, which throws for any other
                    // SceneEntity type. Water is stored on the game, set to update dynamically and
                    // to render, and stays in the list.
                    this.AskMyAvatarGame.mWaterObject            = so;
                    this.AskMyAvatarGame.mWaterObject.UpdateType = UpdateType.Dynamic;
                    this.AskMyAvatarGame.mWaterObject.Visibility = ObjectVisibility.Rendered;                    
                }
                //--------------------------------------------------------------


                //--------------------------------------------------------------
                // Scenery objects that are also removed from the found list
                //--------------------------------------------------------------
                if (  so.Name == "ScatteredLeaves"    || so.Name == "TreeBase"     || so.Name == "Park" 
                    || so.Name == "StatueFountain"    || so.Name == "StatueFoutainBase"
                    || so.Name == "StatueA"           || so.Name == "StatueB"
                    || so.Name == "FountainBottoM"    || so.Name == "HotSquare")
                {
                    // Names are matched exactly and case-sensitively, as written. These entities
                    // are only dropped from the working list and stay in the scene itself.
                    fake_colliders.Add(obj);
                }
                //----------------------------
            }


            //--------------------------------------------------------------
            // Remove the collected entries from mFoundSceneObjects
            //--------------------------------------------------------------
            foreach (SceneEntity obj in fake_colliders)
            {
                // After this loop, the list holds only the kept entities.
                mFoundSceneObjects.Remove(obj);
            }


            //--------------------------------------------------------------
            if (env_changed)
            {
                // The environment manager reloads only when env_changed was set before the new
                // content was loaded.
                mEnvironmentManager.ReloadAfterEnviornmentChange();
            }


            //--------------------------------------------------------------
            this.AskMyAvatarGame.CreatePlayerCollider();
            //--------------------------------------------------------------


            //--------------------------------------------------------------
            // Stop thread here since scene is fully loaded
            //--------------------------------------------------------------
            this.AskMyAvatarGame.StopBackgroundLoadingThread();
            //--------------------------------------------------------------
        }


        //======================================================================
        //
        //======================================================================
        public void UnloadEnvironment_1()
        {
            //--------------------------------------------------------------
            mFoundSceneObjects.Clear();

            //----------------------------
            this.AskMyAvatarGame.mPlayerCollider = null;
            // Clears the game's player collider and the camera's player reference. This method
            // leaves the scene content manager and repository set.
            this.AskMyAvatarGame.camera.player   = null;
            //--------------------------------------------------------------
        }
    }
}
