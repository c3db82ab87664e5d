using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using SynapseGaming.LightingSystem.Core;
using AskMyAvatar;

#if !WINDOWS_PHONE
using Microsoft.Xna.Framework.GamerServices;
#else
using MissingGamerServices;
#endif

namespace AskMyAvatar
{
    public class EnvironmentManager
    {
        AskMyAvatarGame askmyavatar_game;
        PlayField mPlayField;
        eEnvironments mCurrentEnvironemnt;
        bool mNewLocationOptionLocked = true;

        public enum eEnvironments
        {
            ENVIRONMENT_INVALID,
            ENVIRONMENT_1,
        }

        public Environment_1 mEnvironment_1;
        public struct tGridFloorObjectInfo
        {
            public int mUniqueID;
            public int mWidth;
            public int mHeight;
        }

        public List<tGridFloorObjectInfo> mGridFloorObjects = new List<tGridFloorObjectInfo>();
        public Vector3 CAM_POS__MAIN_MENU = Vector3.Zero;

        bool mFogStateBeforeFreeCam;

           //Accessors //------------------------------------------
        public AskMyAvatarGame AskMyAvatarGame
        {
            get { return askmyavatar_game; }
            set { askmyavatar_game = value; }
        }

        //MAIN METHODS //-----------------------------------
        public void Initialize(AskMyAvatarGame askmyavatar, PlayField play_field)
        {
            AskMyAvatarGame = askmyavatar;
            mPlayField = play_field;

            //Initialize the Environment classes.
            mEnvironment_1 = new Environment_1();
            mEnvironment_1.Initialize(AskMyAvatarGame, this);

            mCurrentEnvironemnt = eEnvironments.ENVIRONMENT_INVALID;
        }

        public eEnvironments GetCurrentEnvironment()
        {
            return eEnvironments.ENVIRONMENT_1;
        }

        public void SetCurrentEnvironment(eEnvironments current_environment)
        {
            mCurrentEnvironemnt = eEnvironments.ENVIRONMENT_1;
        }

          //Trigger Event handling for Environment 1 layer. //-----------------------------

        public void LoadEnvironment_1(AskMyAvatarGame askmyavatar, GameTime game_time)
        {
            mEnvironment_1.LoadEnvironment_1(askmyavatar, game_time);
            CAM_POS__MAIN_MENU = mEnvironment_1.CAM_POS__MAIN_MENU;
        }

        public void UnloadEnvironment_1()
        {
            mEnvironment_1.UnloadEnvironment_1();
        }

        //helper methods to manage and sync objects when the player decides to change the environment -----------------

        public void LaunchTheNewEnvironment(GameTime game_time)
        {
            AskMyAvatarGame.SaveGame(game_time);
            AskMyAvatarGame.LoadGame(game_time);
            AskMyAvatarGame.SaveGame(game_time);
        }

        public void Load_EnvironmentSceneLights(ContentRepository content_repository, string content_repository_path)
        {
            AskMyAvatarGame.DisplayWhatsBeingLoaded("Load Environment/Environment.");
            AskMyAvatarGame.mEnvironment = content_repository.Load<SceneEnvironment>(content_repository_path+ "Environment/Environment");
            AskMyAvatarGame.mVisibleDistance_Fixed = AskMyAvatarGame.mEnvironment.VisibleDistance;


            AskMyAvatarGame.DisplayWhatsBeingLoaded("Load \"Scenes/Scene\" file");
            SynapseGaming.LightingSystem.Rendering.Scene scene = content_repository.Load<SynapseGaming.LightingSystem.Rendering.Scene>(content_repository_path+"Scenes/Scene");

            AskMyAvatarGame.DisplayWhatsBeingLoaded("LightManager.Submit( scene )");
            AskMyAvatarGame.mSceneInterface.LightManager.Submit(scene);
            AskMyAvatarGame.DisplayWhatsBeingLoaded("ObjectManager.Submit( scene )");
            AskMyAvatarGame.mSceneInterface.ObjectManager.Submit(scene);

            AskMyAvatarGame.DisplayWhatsBeingLoaded("Load \"Lights/Lights\" file");
            SynapseGaming.LightingSystem.Rendering.Scene scene_lights = content_repository.Load<SynapseGaming.LightingSystem.Rendering.Scene>(content_repository_path+"Lights\\Lights");

            //have also to submit scene lights into ObjectManager to control the rendering of the static mesh within the q3bsp.    
            AskMyAvatarGame.DisplayWhatsBeingLoaded("ObjectManager.Submit( scenelights )");
            AskMyAvatarGame.mSceneInterface.ObjectManager.Submit(scene_lights);

            AskMyAvatarGame.DisplayWhatsBeingLoaded("LightManager.Submit( scenelights )");
            AskMyAvatarGame.mSceneInterface.LightManager.Submit(scene_lights);
        }

        public void ResetBeforeEnviornmentChange()
        {
            AskMyAvatarGame.ResetBeforeEnviornmentChange();
        }

        public void ReloadAfterEnviornmentChange()
        {
            AskMyAvatarGame.ReloadAfterEnviornmentChange();
        }

        //define the default value for some objects
        public void SetDefaultObjectVisibilityOptions_ForEnvironment()
        {
            switch (mCurrentEnvironemnt)
            {
                case eEnvironments.ENVIRONMENT_INVALID:
                    break;

                case eEnvironments.ENVIRONMENT_1:

                    //Default visibility options for Environment 1
                    break;
            }
        }


        //clear the objectmanager + scene + lights + content repository + other items
        //previously created in the call Load_EnvironmentSceneLights()
        public void ClearScene()
        {
            if (AskMyAvatarGame.mContentRepository != null)
            {
                AskMyAvatarGame.mEnvironment = null;

                if (AskMyAvatarGame.mContentRepository_Scene != null)
                {
                    AskMyAvatarGame.mContentRepository_Scene.Clear();
                    AskMyAvatarGame.mContentRepository_Scene.Dispose();
                    AskMyAvatarGame.mContentRepository_Scene = null;

                }

                //unload the lights
                AskMyAvatarGame.mSceneInterface.LightManager.Unload();
                AskMyAvatarGame.mSceneInterface.LightManager.Clear();
                //unload ObjectManager
                AskMyAvatarGame.mSceneInterface.ObjectManager.Unload();
                AskMyAvatarGame.mSceneInterface.ObjectManager.Clear();

                AskMyAvatarGame.mSceneInterface.Clear();

                //unload the global content manager if it exists
                if (AskMyAvatarGame.mContentManager_Scene != null)
                {
                    AskMyAvatarGame.mContentManager_Scene.Unload();
                    AskMyAvatarGame.mContentManager_Scene.Dispose();
                    AskMyAvatarGame.mContentManager_Scene = null;
                }

                ResetBeforeEnviornmentChange();
                UnloadEnvironment_1();

            }
        }

        public void UnloadContent()
        {
            UnloadEnvironment_1();

            mCurrentEnvironemnt = eEnvironments.ENVIRONMENT_INVALID;
        }

        public void UnloadCurrentEnvironment()
        {
            switch (mCurrentEnvironemnt)
            {
                case eEnvironments.ENVIRONMENT_INVALID:
                    break;

                case eEnvironments.ENVIRONMENT_1:
                    UnloadEnvironment_1();
                    break;
            }
        }

        public void FreeCamEnabled()
        {
            mFogStateBeforeFreeCam = AskMyAvatarGame.mEnvironment.FogEnabled;
            AskMyAvatarGame.mEnvironment.FogEnabled = false;
            AskMyAvatarGame.SetVisibleDisance(1000);

            switch (mCurrentEnvironemnt)
            {
                case eEnvironments.ENVIRONMENT_INVALID:
                    break;

                case eEnvironments.ENVIRONMENT_1:
                    break;
            }
        }

        public void FreeCamDisabled()
        {
            AskMyAvatarGame.mEnvironment.FogEnabled = mFogStateBeforeFreeCam;
            AskMyAvatarGame.ResetVisibleDistance();

            switch (mCurrentEnvironemnt)
            {

                case eEnvironments.ENVIRONMENT_INVALID:
                    break;

                case eEnvironments.ENVIRONMENT_1:
                    break;
            }
        }

        //Main game states triggers - eg. start new game or resume an paused game
        public void Game_StartNew(GameTime game_time)
        {
            Game_StartNewOrResume(game_time);
        }

        public void Game_Resume(GameTime game_time)
        {
            Game_StartNewOrResume(game_time);
        }

        public void Game_StartNewOrResume(GameTime game_time)
        {   
        }
    }
}
