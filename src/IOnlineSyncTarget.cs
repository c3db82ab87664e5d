using Microsoft.Xna.Framework.Net;


namespace AskMyAvatar
{
    public interface IOnlineSyncTarget
    {
        // Return true if you wish for sendNetworkTransferRecord to be called in Syncrhonization.update().
        bool startSynchronization();
        void endSynchronization();
        void prepareForSending();

        /// <summary>
        /// The reader must consume the same fields in the same order as the writer.
        /// </summary>
        bool writeTransferRecord(PacketWriter writer);
        bool readTransferRecord(PacketReader reader);
    }
}
