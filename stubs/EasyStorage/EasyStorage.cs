// Replaces EasyStorage, the XNA save-device library (with the project's two disconnect members).
// Container C, file F is the real file F in folder C under the folder named by the setting
// AMA_SAVE_DIR (default: the local application-data folder, subfolder AskMyAvatar). The one device is
// chosen at once; loads and saves run at once, and the async calls complete at once.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public enum Language { English }
    public enum SaveDeviceEventResponse { Nothing, Prompt, Force }

    public delegate void FileAction(Stream stream);
    public delegate void SaveCompletedEventHandler(object sender, FileActionCompletedEventArgs args);

    public class FileActionCompletedEventArgs : EventArgs
    {
        public FileActionCompletedEventArgs(Exception error, object userState) { Error = error; UserState = userState; }
        public Exception Error { get; }
        public object UserState { get; }
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public static class EasyStorageSettings
    {
        /// <summary>
        /// The languages are ignored here. EasyStorage uses them to choose the text of its prompts.
        /// </summary>
        public static void SetSupportedLanguages(params Language[] languages) { }
    }

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        bool IsBusy { get; }
        event SaveCompletedEventHandler SaveCompleted;
        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, FileAction loadAction);
        void Save(string containerName, string fileName, FileAction saveAction);
        void SaveAsync(string containerName, string fileName, FileAction saveAction);
        void Delete(string containerName, string fileName);
        void DeleteAsync(string containerName, string fileName, object userState);
        bool IsStorageDeviceDisconnected();
        void SetStorageDeviceDisconnectedState(bool disconnected);
    }

    public class PlayerSaveDevice : GameComponent, IAsyncSaveDevice
    {
        private bool mDisconnected;

        /// <summary>
        /// The player index is ignored here. EasyStorage shows that player the device selector.
        /// </summary>
        public PlayerSaveDevice(PlayerIndex player) : base(null) { }

        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
        public event SaveCompletedEventHandler SaveCompleted;

        public bool IsReady { get; private set; }
        /// <summary>
        /// This is always false, even during SaveAsync or DeleteAsync, because both finish before
        /// they return. EasyStorage reports true while an operation is pending.
        /// </summary>
        public bool IsBusy { get { return false; } }

        /// <summary>The folder that holds the containers.</summary>
        public static string RootFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("AMA_SAVE_DIR");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AskMyAvatar")
                    : folder;
            }
        }

        public void PromptForDevice()
        {
            // No selector is shown, so DeviceSelectorCanceled and DeviceDisconnected are never
            // raised here. EasyStorage raises them from the Guide's selector and when the device
            // is removed.
            Directory.CreateDirectory(RootFolder);
            IsReady = true;
        }

        private static string FilePath(string containerName, string fileName)
        {
            return Path.Combine(RootFolder, containerName, fileName);
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(FilePath(containerName, fileName));
        }

        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            using (FileStream stream = File.OpenRead(FilePath(containerName, fileName)))
                loadAction(stream);
        }

        public void Save(string containerName, string fileName, FileAction saveAction)
        {
            Directory.CreateDirectory(Path.Combine(RootFolder, containerName));
            using (FileStream stream = File.Create(FilePath(containerName, fileName)))
                saveAction(stream);
        }

        public void SaveAsync(string containerName, string fileName, FileAction saveAction)
        {
            Exception error = null;
            try { Save(containerName, fileName, saveAction); }
            catch (Exception e) { error = e; }
            SaveCompleted?.Invoke(this, new FileActionCompletedEventArgs(error, null));
        }

        public void Delete(string containerName, string fileName)
        {
            File.Delete(FilePath(containerName, fileName));
        }

        public void DeleteAsync(string containerName, string fileName, object userState)
        {
            Delete(containerName, fileName);
            SaveCompleted?.Invoke(this, new FileActionCompletedEventArgs(null, userState));
        }

        public bool IsStorageDeviceDisconnected() { return mDisconnected; }
        public void SetStorageDeviceDisconnectedState(bool disconnected) { mDisconnected = disconnected; }
    }
}
