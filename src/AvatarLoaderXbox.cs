/*
 * Loads the avatars shown in the game: first the signed-in player's, then one more per call until
 * the avatar count reaches Globals.MAX_AVATARS. Other avatars come from the player's Xbox LIVE
 * friends, walked in a circle from a random starting friend, and otherwise are random avatars
 * named from a tab-separated names file. Friend descriptions arrive through asynchronous
 * callbacks. mAvatarLoadingState, inherited from the base, lets LoadAllAvatars wait while a
 * request is in flight, and the callbacks set it back to STARTED. The friend cursor, the pending
 * friend's gamertag and the name lists are fields shared between the polling method and the
 * callbacks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using SynapseGaming.LightingSystem.Core;
using SynapseGaming.LightingSystem.Rendering;
using Microsoft.Xna.Framework.Audio;


namespace AskMyAvatar
{
    //***********************************************************************************************************
    //
    public class AvatarLoaderXbox : AvatarLoaderBase
    {
        public const string NAMES_FOLDER_NAME = "AvatarNames";
        private const string NAMES_FILE_NAME = "default_names.txt";

        /// <summary>
        /// Set when the signed-in avatar loads; its LIVE status decides whether LoadAllAvatars
        /// tries friends at all.
        /// </summary>
        public SignedInGamer mSignedInGamer = null;
        public bool mIsSignedInGamerSignedInToLive = false;

        /// <summary>
        /// Gamertag of the friend whose description was last requested; the callback reads it to
        /// name that avatar.
        /// </summary>
        public string mCurrentFriendsName;
        /// <summary>
        /// Friend cursor state: -1 means not chosen yet. mNumFriendsLoaded counts friends visited,
        /// including skipped ones, and stops friend loading once it reaches the list size.
        /// </summary>
        public int mRandomFriendIndexToStartWith;
        public int mCurrentFriendIndex;
        /// <summary>
        /// Avatar slot index that LoadAllAvatars is filling; it starts at -1 and is incremented
        /// before each use, so the first slot tried is 0.
        /// </summary>
        public int mCurrentAvatarIndexLoading;
        public FriendCollection mFriendsList = null;
        public int mNumFriendsLoaded = 0;

        /// <summary>
        /// Candidate names for random avatars. Each name is removed once used, and both lists are
        /// set to null once loading is done.
        /// </summary>
        public List<string> mMaleNames = null;
        public List<string> mFemaleNames = null;

        string NAMES_FULL_PATH;

        //***********************************************************************************************
        public void Initialize(AskMyAvatarGame askmyavatar, AvatarManagerBase avatar_manager)
        {
            base.Initialize(askmyavatar, avatar_manager);
            // Resolves the names file under the application base directory as content root, then
            // AvatarNames, then default_names.txt.
            NAMES_FULL_PATH = Path.Combine(AppContext.BaseDirectory, AskMyAvatarGame.CONTENT_ROOT_DIRECTORY, NAMES_FOLDER_NAME, NAMES_FILE_NAME);

            Reset();
        }

        //*******************************************************************
        public void ResetAndLoadContent()
        {
            // Reset keeps names already parsed, so ParseNames only reads the file when a list is
            // empty.
            Reset();
            LoadContent();
        }

        //*************************************************************************************
        public void LoadContent()
        {
            bool names_exist = ParseNames();
        }

        //***************************************************************************
        public void Reset()
        {
            // Clears the friend walk and loading counters so that a new load starts from the
            // beginning.
            mCurrentFriendsName = "";
            mRandomFriendIndexToStartWith = -1;
            mCurrentFriendIndex = -1;
            mCurrentAvatarIndexLoading = -1;
            mFriendsList = null;
            mNumFriendsLoaded = 0;

            // Lists are recreated only when null, such as after LoadAllAvatars frees them;
            // existing contents are kept.
            if (mMaleNames == null)
                mMaleNames = new List<string>();
            if (mFemaleNames == null)
                mFemaleNames = new List<string>();

            base.Reset();
        }

        //*************************************************************************************
        private bool ParseNames()
        {
            // Guards against the lists having been freed at the end of a previous load.
            if (mMaleNames == null || mFemaleNames == null)
                Reset();

            if (mMaleNames.Count > 0 && mFemaleNames.Count > 0)   // Already good
                return true;

            // A missing file leaves both lists empty; random avatars then get blank names, because
            // picking from an empty list throws and is caught.
            if (!File.Exists(NAMES_FULL_PATH))
            {
                Console.WriteLine("{0} does not exist.", NAMES_FULL_PATH);
                return false;
            }

            using (StreamReader sr = File.OpenText(NAMES_FULL_PATH))
            {
                int index = 0;
                // The first line is read and discarded as a header; data starts on the second
                // line.
                string line = sr.ReadLine();
                line = sr.ReadLine();   // skip 1st line

                while (line != null)
                {
                    // Each line is split on tabs: column 0 is a male name and column 1 a female
                    // name, so "Tom\tAnna" adds Tom and Anna.
                    string[] split_line = line.Split(new Char[] { '\t' });
                    mMaleNames.Add(split_line[0]);
                    mFemaleNames.Add(split_line[1]);

                    index++;
                    line = sr.ReadLine();
                }

                sr.Close();
            }

            return true;
        }


        //*************************************************************************************
        public void LoadAvatar_WithSignedInUser()
        {
            // Any avatars already present are unloaded, so the signed-in avatar can take slot 0.
            if (mAvatarManagerBase.mAvatars.Count > 0)
            {
                AskMyAvatarGame.REGISTRY_DEBUG_SetSetting("mAvatarManager.mAvatars.Count != 0 !!");
                mAvatarManagerBase.UnloadAvatars();
            }

            if (AskMyAvatarGame.GetSignedInGamer() != null)
            {
                // Asynchronous: LoadSignedInAvatar runs when the description arrives. With no
                // signed-in gamer nothing is requested and the state does not change.
                AvatarDescription.BeginGetFromGamer(AskMyAvatarGame.GetSignedInGamer(), LoadSignedInAvatar, null);
            }
        }

        //*************************************************************************************
        public void LoadSignedInAvatar(IAsyncResult result)
        {
            AvatarDescription avatar_description = AvatarDescription.EndGetFromGamer(result);

            // A gamer without a valid avatar still gets a random one, so the player slot is always
            // filled.
            if (!avatar_description.IsValid)
            {
                avatar_description = AvatarDescription.CreateRandom();
            }

            Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
            float rotate_y = 0.0f;

            bool success = true;

            if (mAvatarManagerBase.mAvatars.Count >= Globals.MAX_AVATARS)
                success = false;

            // Load Avatar
            if(success)
            {
                // The player's avatar takes the next free index; after the unload above that is 0.
                // LoadAllAvatars skips this index later.
                mAvatarManagerBase.mSignedInPlayerIndex = mAvatarManagerBase.mAvatars.Count;
                success = LoadAvatar(mAvatarManagerBase.mSignedInPlayerIndex, avatar_description, pos, rotate_y, AskMyAvatarGame.GetSignedInGamerTag());
            }

            if (success)
            {
                // The entry is read out, enabled and stored back at the same index, which keeps
                // the change even when the element is a value type.
                AvatarManagerBase.tAvatarInfo avatar_info = mAvatarManagerBase.mAvatars[mAvatarManagerBase.mSignedInPlayerIndex];
                avatar_info.Enable();
                mAvatarManagerBase.mAvatars[mAvatarManagerBase.mSignedInPlayerIndex] = avatar_info;
                // Made visible and flagged as both primary and secondary caster.
                mAvatarManagerBase.mAvatars[mAvatarManagerBase.mSignedInPlayerIndex].mSunburnsAvatarObject.Visibility = ObjectVisibility.Visible | ObjectVisibility.PrimaryCaster | ObjectVisibility.SecondaryCaster;

                // Reapplies the avatar's stored position and rotation through the manager.
                mAvatarManagerBase.SetAvatarPositionAndRotation(mAvatarManagerBase.mSignedInPlayerIndex, mAvatarManagerBase.mAvatars[mAvatarManagerBase.mSignedInPlayerIndex].mPosition, mAvatarManagerBase.mAvatars[mAvatarManagerBase.mSignedInPlayerIndex].mRotation);

                mAvatarManagerBase.PlayRandomIdle(mAvatarManagerBase.mSignedInPlayerIndex);

                // The gamer and LIVE status are cached here because LoadAllAvatars uses them on
                // every call to decide whether to walk the friends list.
                mSignedInGamer = AskMyAvatarGame.GetSignedInGamer();
                if (mSignedInGamer != null)
                    mIsSignedInGamerSignedInToLive = mSignedInGamer.IsSignedInToLive;
                else
                    mIsSignedInGamerSignedInToLive = false;

                AskMyAvatarGame.mPlayField.ResetPlayerPosition();

                // STARTED lets LoadAllAvatars begin adding the rest of the avatars.
                mAvatarLoadingState = eAvatarLoadingState.AVATAR_LOADING_STATE__STARTED;
            }
        }

        //*************************************************************************************
        public void LoadAllAvatars()
        {
            // Completion is checked first: once all slots are filled, the name lists are dropped
            // and a garbage collection is requested.
            if (mAvatarManagerBase.mAvatars.Count == Globals.MAX_AVATARS)
            {
                mAvatarLoadingState = eAvatarLoadingState.AVATAR_LOADING_STATE__DONE;
                mAvatarsHaveBeenLoaded = true;

                mMaleNames.Clear(); mMaleNames = null;
                mFemaleNames.Clear(); mFemaleNames = null;
                AskMyAvatarGame.Request_GarbageCollection();
                return;
            }

            // Nothing is loaded before the signed-in avatar has finished, after completion, or
            // while a friend request is pending.
            if (mAvatarLoadingState == eAvatarLoadingState.AVATAR_LOADING_STATE__DONE)
                return;

            if (mAvatarLoadingState == eAvatarLoadingState.AVATAR_LOADING_STATE__NOT_STARTED)
                return;

            if (mAvatarLoadingState == eAvatarLoadingState.AVATAR_LOADING_STATE__WAITING_FOR_LOAD)
                return;
            
            // Each call that gets this far moves to the next slot, even if it then returns early
            // or a request fails.
            mCurrentAvatarIndexLoading++;

            bool BAIL_ON_FRIENDS_LIST = false;
            bool friends_avatar_loading = false;
            if (mIsSignedInGamerSignedInToLive)
            {
                // Get FRIENDS list
                if (mFriendsList == null)
                    mFriendsList = mSignedInGamer.GetFriends();

                // Friends are given up when there are none or when each one has been visited.
                if (mFriendsList.Count == 0 || mNumFriendsLoaded >= mFriendsList.Count)
                    BAIL_ON_FRIENDS_LIST = true;

                if (!BAIL_ON_FRIENDS_LIST && mRandomFriendIndexToStartWith == -1)
                {
                    // A random starting friend spreads which friends appear across sessions.
                    mRandomFriendIndexToStartWith = RNG.GetRandomInt(0, mFriendsList.Count - 1);
                }

                if (mCurrentFriendIndex == -1)
                {
                    mCurrentFriendIndex = mRandomFriendIndexToStartWith;
                }
            }
            else
            {
                BAIL_ON_FRIENDS_LIST = true;    // User is not signed into LIVE, skip the friends list
            }

            string avatars_name = "";

            friends_avatar_loading = false;

            // Don't load signed in player here, its already loaded and is part of the list
            if (mCurrentAvatarIndexLoading == mAvatarManagerBase.mSignedInPlayerIndex)
                return;
            
            // The signed-in player's slot was passed over above, so this slot is free.
            AvatarManagerBase.tAvatarInfo avatar_info;
            avatar_info = new AvatarManagerBase.tAvatarInfo();
            avatar_info.Init();

            if (mFriendsList != null && mFriendsList.Count > 0 && !BAIL_ON_FRIENDS_LIST)
            {

                // Reading a friend only when the list is nonempty keeps the index inside it.
                FriendGamer f = mFriendsList[mCurrentFriendIndex];

                // The player's own gamertag is skipped; that slot then gets a random avatar in
                // this same call.
                if (f != null && f.Gamertag != AskMyAvatarGame.GetSignedInGamerTag())
                {
                    friends_avatar_loading = true;

                    try
                    {
                        // The state changes to WAITING only when the request starts without an
                        // exception. If the call throws, the state stays STARTED and no avatar is
                        // loaded in this call.
                        AvatarDescription.BeginGetFromGamer(f, Async_LoadFriendsAvatarDescription, null);
                        mAvatarLoadingState = eAvatarLoadingState.AVATAR_LOADING_STATE__WAITING_FOR_LOAD;
                        mCurrentFriendsName = f.Gamertag;
                    }
                    catch
                    {
                    }

                }

                mCurrentFriendIndex++;
                mNumFriendsLoaded++;
                // The cursor wraps at the end: with 5 friends starting at 3, the visit order is 3,
                // 4, 0, 1, 2, and mNumFriendsLoaded then reaches 5, which stops friend loading on
                // the next call.
                if (mCurrentFriendIndex > mFriendsList.Count - 1)
                    mCurrentFriendIndex = 0;

                if (mCurrentFriendIndex == mRandomFriendIndexToStartWith)   // Stop when index looped around
                    BAIL_ON_FRIENDS_LIST = true; 

            }

            if (!friends_avatar_loading)
            {
                // Random avatars are used when the player is not on LIVE, when friends have run
                // out, or when the current friend was skipped.
                avatar_info.mAvatarDescription = AvatarDescription.CreateRandom();

                // Attempt to pick a random name
                try
                {
                    int index = 0;

                    // The name comes from the list that matches the avatar's body type. It is
                    // removed so it cannot be reused, and it is blanked if it fails the
                    // vulgar-word check.
                    if (avatar_info.mAvatarDescription.BodyType == AvatarBodyType.Male)
                    {
                        index = RNG.GetRandomInt(0, mMaleNames.Count - 1);
                        avatars_name = mMaleNames[index];
                        if (AskMyAvatarGame.ContainsVulgarWord(avatars_name))
                            avatars_name = "";
                        mMaleNames.RemoveAt(index);
                    }
                    else
                    {
                        index = RNG.GetRandomInt(0, mFemaleNames.Count - 1);
                        avatars_name = mFemaleNames[index];
                        if (AskMyAvatarGame.ContainsVulgarWord(avatars_name))
                            avatars_name = "";
                        mFemaleNames.RemoveAt(index);
                    }
                }
                catch
                {
                    // An empty or null list throws on indexing, and the avatar then gets a blank
                    // name.
                    avatars_name = "";
                }
            }

            // Load the avatar
            if (!friends_avatar_loading)
            {
                Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
                float rotate_y = 0.0f;
                // Random avatars load into the slot chosen by the cursor, while friend avatars
                // load in their callback at the current count.
                LoadAvatar(mCurrentAvatarIndexLoading, avatar_info.mAvatarDescription, pos, rotate_y, avatars_name);
            }
        }

        //*************************************************************************************
        private void Async_LoadFriendsAvatarDescription(IAsyncResult result)
        {
            // If loading was stopped after the request began, the result is dropped and the state
            // is left as it is.
            if (mAvatarLoadingState == eAvatarLoadingState.AVATAR_LOADING_STATE__NOT_STARTED)
                return;  // could be paused or some other action already put us here

            // Only one friend request is in flight at a time, because WAITING blocks
            // LoadAllAvatars, so this name belongs to this result.
            string avatars_name = mCurrentFriendsName;

            AvatarDescription avatar_description = null;

            try
            {
                // A failed fetch leaves the description null and is handled like an invalid one
                // below.
                avatar_description = AvatarDescription.EndGetFromGamer(result);
            }
            catch
            {
            }


            // A friend whose avatar cannot be read still fills a slot, with a random avatar named
            // "Random".
            if (avatar_description == null || avatar_description.IsValid == false)
            {
                avatar_description = AvatarDescription.CreateRandom();

                avatars_name = "Random";
            }

            Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
            float rotate_y = 0.0f;

            // Checks the count again, because the slots could have filled while the request was
            // pending.
            if (mAvatarManagerBase.mAvatars.Count < Globals.MAX_AVATARS)
            {
                LoadAvatar(mAvatarManagerBase.mAvatars.Count, avatar_description, pos, rotate_y, avatars_name);
            }

            // Setting the state back to STARTED lets the next LoadAllAvatars call continue,
            // whether or not an avatar was added.
            mAvatarLoadingState = eAvatarLoadingState.AVATAR_LOADING_STATE__STARTED;
        }

    }

}
