using System;

namespace MelroTia.SavedataSystem
{
    public enum EFileResult : int
    {
        /// <summary>
        /// Operation success
        /// </summary>
        Success,

        /// <summary>
        /// invalid file parameters
        /// </summary>
        ArgumentNotValid,

        /// <summary>
        /// the app doesn't have permission to write the file
        /// </summary>
        NoWritePermission,

        /// <summary>
        /// the file cant be found
        /// </summary>
        FileNotFound,

        /// <summary>
        /// some unknown or unhandled error happen
        /// </summary>
        Unknown,

        /// <summary>
        /// the app doesn't have permission to access the folder
        /// </summary>
        NoFolderPermission,
    }

    public interface IFileManager
    {
        void WriteFileStringAsync(string filepath, string data, Action<FileOp> onAction = null);
        void WriteFileBytesAsync(string filepath, byte[] data, Action<FileOp> onAction = null);

        void ReadFileStringAsync(string filepath, Action<FileReadOp<string>> onAction);
        void ReadFileBytesAsync(string filepath, Action<FileReadOp<byte[]>> onAction);

        bool ExistsFile(string filepath);
        bool RemoveFile(string filepath);
       

        bool WriteFileWithoutEncrypt(string filepath, string data);
        bool ReadFileWithoutEncrypt(string filepath, out string data);

        bool ExistsFolder(string folder);
        bool CreateFolder(string folder);
        bool RemoveFolder(string folder);
        bool IsEmptyFolder(string folder);
        string[] GetFiles(string path, string searchPattern);

        bool TryGetLastModificationDate(string filepath, out DateTime lastModification);
    }
}
