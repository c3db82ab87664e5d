using System.IO;

namespace AskMyAvatar
{
    /// <summary>
    /// One player's answers: the gamertag and one digit per question (0 not shown, 1 shown, 2 yes, 3 no).
    /// </summary>
    public class TopScoreEntry
    {
        public string Gamertag { get; private set; }
        public string QuestionsInfo { get; private set; }
        public int RankAtLastPageFill { get; set; }

        /// <summary>
        /// How many questions were answered yes or no: the scoreboards' ANSWERED column and their order.
        /// </summary>
        public int AnsweredCount { get; private set; }

        public TopScoreEntry(string gamertag, string questionsInfo)
        {
            Gamertag = gamertag;
            QuestionsInfo = questionsInfo;

            foreach (char state in questionsInfo)
            {
                if (state == '2' || state == '3')
                    AnsweredCount++;
            }
        }

        public TopScoreEntry(BinaryReader reader) : this(reader.ReadString(), reader.ReadString())
        {
        }

        public void write(BinaryWriter writer)
        {
            writer.Write(Gamertag);
            writer.Write(QuestionsInfo);
        }
    }
}
