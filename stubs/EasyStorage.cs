// Stand-in for the EasyStorage library (XNA storage-device selection and file saving), which no
// package serves. A small working replacement: selecting a device picks the user's data folder, and
// each container is a folder under it (LocalApplicationData/<container>/<file>). Saves are written in
// order on a background task (IsBusy while one is pending); loads and existence checks wait for them.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    /// <summary>
    /// Reads or writes one file of a container.
    /// </summary>
    public delegate void FileAction(Stream stream);

    public enum Language
    {
        English
    }

    public static class EasyStorageSettings
    {
        /// <summary>
        /// The languages of the device prompts; the stand-in shows none.
        /// </summary>
        public static void SetSupportedLanguages(params Language[] languages)
        {
        }
    }

    public enum SaveDeviceEventResponse
    {
        Prompt
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public class SaveDevicePromptEventArgs : EventArgs
    {
        public bool ShowDeviceSelector { get; set; }
    }

    /// <summary>
    /// A storage device the game saves to once it has been selected.
    /// </summary>
    public abstract class SaveDevice : GameComponent
    {
        readonly object sync = new object();
        Task pendingSaves = Task.CompletedTask;
        int savesRunning;
        bool promptRequested;
        string rootFolder;

#pragma warning disable 67 // the folder is never disconnected and the selection is never cancelled
        public event EventHandler DeviceSelected;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
        public event EventHandler<SaveDevicePromptEventArgs> DeviceReselectPromptClosed;
#pragma warning restore 67

        protected SaveDevice(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// True once a device has been selected.
        /// </summary>
        public bool IsReady
        {
            get { return rootFolder != null; }
        }

        /// <summary>
        /// True while a save is being written.
        /// </summary>
        public bool IsBusy
        {
            get { return Volatile.Read(ref savesRunning) > 0; }
        }

        /// <summary>
        /// Asks for a device; it is selected, and DeviceSelected raised, on the next update.
        /// </summary>
        public void PromptForDevice()
        {
            promptRequested = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (promptRequested)
            {
                promptRequested = false;
                rootFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                if (DeviceSelected != null)
                    DeviceSelected(this, EventArgs.Empty);
            }
            base.Update(gameTime);
        }

        string FilePath(string containerName, string fileName)
        {
            return Path.Combine(rootFolder, containerName, fileName);
        }

        public bool FileExists(string containerName, string fileName)
        {
            pendingSaves.Wait();
            return File.Exists(FilePath(containerName, fileName));
        }

        /// <summary>
        /// Opens the file and runs the action on it before returning.
        /// </summary>
        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            pendingSaves.Wait();
            using (Stream stream = File.OpenRead(FilePath(containerName, fileName)))
            {
                loadAction(stream);
            }
        }

        /// <summary>
        /// Writes the file in the background, after the saves asked for before it.
        /// </summary>
        public void SaveAsync(string containerName, string fileName, FileAction saveAction)
        {
            string path = FilePath(containerName, fileName);
            lock (sync)
            {
                Interlocked.Increment(ref savesRunning);
                pendingSaves = pendingSaves.ContinueWith(delegate
                {
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        using (Stream stream = File.Create(path))
                        {
                            saveAction(stream);
                        }
                    }
                    finally
                    {
                        Interlocked.Decrement(ref savesRunning);
                    }
                });
            }
        }
    }

    /// <summary>
    /// The save device of one player.
    /// </summary>
    public class PlayerSaveDevice : SaveDevice
    {
        public PlayerSaveDevice(PlayerIndex player)
            : base(null)
        {
        }
    }
}
