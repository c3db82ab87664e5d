using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace AskMyAvatar
{
    /// <summary>
    /// The score lists: one entry per gamertag, most questions answered first.  Saved in Scores.txt and exchanged online.
    /// </summary>
    public class TopScoreListContainer : IOnlineSyncTarget
    {
        private List<TopScoreEntry>[] mLists;
        private int mMaxEntriesPerList;
        private bool mNeedsSave;

        // Entries still to send in the current synchronization
        private Queue<TopScoreEntry> mEntriesToSend = new Queue<TopScoreEntry>();

        public TopScoreListContainer(int listCount, int maxEntriesPerList)
        {
            mMaxEntriesPerList = maxEntriesPerList;
            mLists = new List<TopScoreEntry>[listCount];
            for (int i = 0; i < listCount; i++)
                mLists[i] = new List<TopScoreEntry>();
        }

        /// <summary>
        /// Reads what save() wrote.  The versions are those written before it in the file.
        /// </summary>
        public TopScoreListContainer(BinaryReader reader, int majorVersion, int minorVersion)
            : this(reader.ReadInt32(), reader.ReadInt32())
        {
            foreach (List<TopScoreEntry> list in mLists)
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    list.Add(new TopScoreEntry(reader));
            }
        }

        public void save(BinaryWriter writer)
        {
            writer.Write(mLists.Length);
            writer.Write(mMaxEntriesPerList);
            foreach (List<TopScoreEntry> list in mLists)
            {
                writer.Write(list.Count);
                foreach (TopScoreEntry entry in list)
                    entry.write(writer);
            }
            mNeedsSave = false;
        }

        public bool LIST_CONTAINER_DoesGameNeedToSaveScores()
        {
            return mNeedsSave;
        }

        /// <summary>
        /// Adds the entry, or replaces the one of the same gamertag, in order of questions answered.
        /// </summary>
        public void addEntry(int listIndex, TopScoreEntry entry, OnlineDataSyncManager syncManager)
        {
            List<TopScoreEntry> list = mLists[listIndex];
            list.RemoveAll(e => e.Gamertag == entry.Gamertag);

            int index = 0;
            while (index < list.Count && list[index].AnsweredCount >= entry.AnsweredCount)
                index++;
            list.Insert(index, entry);

            if (list.Count > mMaxEntriesPerList)
                list.RemoveAt(list.Count - 1);

            mNeedsSave = true;

            if (syncManager != null)
                syncManager.notifyAboutNewLocalEntry();
        }

        public void removeTopEntry(int listIndex)
        {
            if (mLists[listIndex].Count > 0)
                mLists[listIndex].RemoveAt(0);
        }

        public int getFullListSize(int listIndex)
        {
            return mLists[listIndex].Count;
        }

        public int getFilteredListSize(int listIndex, SignedInGamer gamer)
        {
            return getFilteredList(listIndex, gamer).Count;
        }

        public bool containsEntryForGamertag(int listIndex, string gamertag)
        {
            return mLists[listIndex].Exists(e => e.Gamertag == gamertag);
        }

        public string getQuestionsInfoFromGamertag(int listIndex, string gamertag)
        {
            TopScoreEntry entry = mLists[listIndex].Find(e => e.Gamertag == gamertag);
            return entry == null ? "" : entry.QuestionsInfo;
        }

        public void fillPageFromFullList(int listIndex, int pageNumber, TopScoreEntry[] page)
        {
            fillPage(mLists[listIndex], pageNumber, page);
        }

        public void fillPageFromFilteredList(int listIndex, int pageNumber, TopScoreEntry[] page, SignedInGamer gamer)
        {
            fillPage(getFilteredList(listIndex, gamer), pageNumber, page);
        }

        /// <summary>Fills the page that holds the gamertag and returns its number.</summary>
        public int fillPageThatContainsGamertagFromFullList(int listIndex, TopScoreEntry[] page, string gamertag)
        {
            return fillPageThatContainsGamertag(mLists[listIndex], page, gamertag);
        }

        public int fillPageThatContainsGamertagFromFilteredList(int listIndex, TopScoreEntry[] page, SignedInGamer gamer)
        {
            return fillPageThatContainsGamertag(getFilteredList(listIndex, gamer), page, gamer.Gamertag);
        }

        private int fillPageThatContainsGamertag(List<TopScoreEntry> list, TopScoreEntry[] page, string gamertag)
        {
            int index = list.FindIndex(e => e.Gamertag == gamertag);
            int pageNumber = index < 0 ? 0 : index / page.Length;
            fillPage(list, pageNumber, page);
            return pageNumber;
        }

        private void fillPage(List<TopScoreEntry> list, int pageNumber, TopScoreEntry[] page)
        {
            for (int i = 0; i < page.Length; i++)
            {
                int rank = pageNumber * page.Length + i;
                page[i] = rank < list.Count ? list[rank] : null;
                if (page[i] != null)
                    page[i].RankAtLastPageFill = rank + 1;
            }
        }

        // The gamer and his friends
        private List<TopScoreEntry> getFilteredList(int listIndex, SignedInGamer gamer)
        {
            List<string> gamertags = new List<string>();
            gamertags.Add(gamer.Gamertag);
            foreach (FriendGamer friend in gamer.GetFriends())
                gamertags.Add(friend.Gamertag);

            return mLists[listIndex].FindAll(e => gamertags.Contains(e.Gamertag));
        }

        #region IOnlineSyncTarget
        public bool startSynchronization()
        {
            return getFullListSize(0) > 0;
        }

        public void endSynchronization()
        {
            mEntriesToSend.Clear();
        }

        public void prepareForSending()
        {
            mEntriesToSend = new Queue<TopScoreEntry>(mLists[0]);
        }

        /// <summary>Writes the next entry; false when there is none left.</summary>
        public bool writeTransferRecord(PacketWriter writer)
        {
            if (mEntriesToSend.Count == 0)
                return false;

            mEntriesToSend.Dequeue().write(writer);
            return true;
        }

        public bool readTransferRecord(PacketReader reader)
        {
            addEntry(0, new TopScoreEntry(reader), null);
            return true;
        }
        #endregion // IOnlineSyncTarget
    }
}
