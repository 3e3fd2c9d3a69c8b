/*
 * Implements save-system file access on the local file system. Async reads and writes run as
 * coroutines on this component's GameObject and report back through callbacks with FileOp results.
 * String writes are encrypted by Encryptor before they reach the byte path, and string reads are
 * decrypted after it. Sync helpers return a bool and log warnings instead of throwing. The path
 * helpers treat a path with an extension as a file whose folder is its directory; otherwise the
 * path itself is the folder.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace MelroTia.SavedataSystem.Internal
{
	public class FileManagerBase : ManagerSingleton<FileManagerBase>, IFileManager
	{
		protected const int BLOCK_DATA_SIZE = 1024;
		protected const float CHECKING_TIME = 0.04347826f;

		public virtual void WriteFileStringAsync(string filepath, string data, Action<FileOp> onAction = null)
		{
			if (!Check(filepath) || !Check(data))
			{
				Debug.LogWarning("Data \"" + (data ?? "null") + "\" cannot be saved in \"" + (filepath ?? "null") + "\"");
				onAction?.Invoke(new FileOp(EFileResult.ArgumentNotValid)); ;
				return;
			}

			// If encryption fails, the empty array it returns is rejected by WriteFileBytesAsync
			// with ArgumentNotValid.
			WriteFileBytesAsync(filepath, Encryptor.EncryptData(data), onAction);
		}

		public virtual void WriteFileBytesAsync(string filepath, byte[] data, Action<FileOp> onAction = null)
		{
			if (!Check(filepath) || !Check(data))
			{
				Debug.LogWarning("Data \"" + (data?.Length.ToString() ?? "null") + "\" cannot be saved in \"" + (filepath ?? "null") + "\"");
				onAction?.Invoke(new FileOp(EFileResult.ArgumentNotValid)); ;
				return;
			}

			// Coroutines need an active GameObject. When it is inactive, the callback gets an
			// Unknown result and nothing is written.
			if (gameObject != null && gameObject.activeInHierarchy)
			{
				StartCoroutine(WrittingFile(filepath, data, onAction));
			}
			else
			{
				Debug.LogWarning((filepath ?? "null") + " cannot be written async because FileManager is inactive so it will be written sync");
				onAction?.Invoke(new FileReadOp<byte[]>(EFileResult.Unknown));
			}
		}

		public virtual void ReadFileStringAsync(string filepath, Action<FileReadOp<string>> onAction)
		{
			if (!Check(filepath))
			{
				Debug.LogWarning("Filepath \"" + (filepath ?? "null") + "\" is no valid");
				onAction?.Invoke(new FileReadOp<string>(EFileResult.ArgumentNotValid));
				return;
			}

			ReadFileBytesAsync(filepath, (FileReadOp<byte[]> result) =>
			{
				// IsError is tested first because ops built from an error code are also marked
				// done.
				if (result.IsError)
				{
					onAction?.Invoke(new FileReadOp<string>(result.ResultCode));
				}
				else if (result.IsDone)
				{
					// Data that cannot be decrypted still comes back as a successful op holding an
					// empty string.
					onAction?.Invoke(new FileReadOp<string>(Encryptor.DecryptData(result.Data)));
				}
				else
				{
					onAction?.Invoke(new FileReadOp<string>(result.Progress));
				}
			});
		}

		public virtual void ReadFileBytesAsync(string filepath, Action<FileReadOp<byte[]>> onAction)
		{
			if (!Check(filepath))
			{
				Debug.LogWarning("Filepath \"" + (filepath ?? "null") + "\" is no valid");
				onAction?.Invoke(new FileReadOp<byte[]>(EFileResult.ArgumentNotValid));
				return;
			}

			// The same activity rule as writing applies: an inactive GameObject yields Unknown and
			// nothing is read.
			if (gameObject != null && gameObject.activeInHierarchy)
			{
				StartCoroutine(ReadingFile(filepath, onAction));
			}
			else
			{
				Debug.LogWarning((filepath ?? "null") + " cannot be read async because FileManager is inactive so it will be read sync");
				onAction?.Invoke(new FileReadOp<byte[]>(EFileResult.Unknown));
			}
		}

		public virtual bool ReadFileBytesSync(string filepath, out byte[] data)
		{
			if (!Check(filepath))
			{
				Debug.LogWarning("Filepath \"" + (filepath ?? "null") + "\" is no valid");
				data = null;
				return false;
			}

			try
			{
				data = File.ReadAllBytes(filepath);
				return true;
			}
			catch (Exception e)
			{
				Debug.LogWarning("Filepath \"" + (filepath ?? "null") + "\" + cannot be read :: " + e.Message);
				data = null;
				return false;
			}
		}

		public virtual bool ExistsFile(string filepath)
		{
			try
			{
				// True only when File.Exists holds and either the folder part exists or the path
				// has no extension. Any exception while parsing the path gives false.
				return (ExistsFolder(filepath) || !Path.HasExtension(filepath)) && File.Exists(filepath);
			}
			catch (Exception e)
			{
				Debug.LogWarning("File \"" + (filepath ?? "null") + "\" cannot be checked if it exists :: " + e.Message);
				return false;
			}
		}

		public virtual bool RemoveFile(string filepath)
		{
			// Invalid or absent files count as already removed and return true.
			if (Check(filepath) && ExistsFile(filepath))
			{
				try
				{
					File.Delete(filepath);
				}
				catch (Exception e)
				{
					Debug.LogWarning("File \"" + (filepath ?? "null") + "\" cannot be removed :: " + e.Message);
					return false;
				}

				// After the delete, the containing folder is removed too when nothing is left in
				// it. A folder that still has content is kept, and true is still returned.
				try
				{
					if (IsEmptyFolder(filepath))
					{
						RemoveFolder(filepath);
						return true;
					}
				}
				catch (Exception e)
				{
					Debug.LogWarning("File \"" + (filepath ?? "null") + "\" cannot be removed :: " + e.Message);
					return false;
				}
			}

			return true;
		}

		public virtual bool WriteFileWithoutEncrypt(string filepath, string data)
		{
			if (!Check(filepath) || !Check(data))
			{
				Debug.LogWarning("Data \"" + (data ?? "null") + "\" cannot be saved in \"" + (filepath ?? "null") + "\" :: " +
					"Parameters are not valid");
				return false;
			}

			// The target folder is created first so that WriteAllText does not fail on a missing
			// directory.
			if (!CreateFolder(filepath))
			{
				Debug.LogWarning("Data \"" + (data ?? "null") + "\" cannot be saved in \"" + (filepath ?? "null") + "\" :: " +
					"Folder cannot be created");
				return false;
			}

			try
			{
				File.WriteAllText(filepath, data);
				return true;
			}
			catch (Exception e)
			{
				Debug.LogWarning("Data \"" + (data?.Length.ToString() ?? "null") + "\" cannot be saved in \"" + (filepath ?? "null") + "\" :: " +
					e.Message);
				return false;
			}
		}

		public virtual bool ReadFileWithoutEncrypt(string filepath, out string data)
		{
			if (!Check(filepath))
			{
				Debug.LogWarning("Filepath \"" + (filepath ?? "null") + "\" is no valid");
				data = null;
				return false;
			}

			if (!ExistsFile(filepath))
			{
				Debug.LogWarning("Not found filepath \"" + (filepath ?? "null") + "\"");
				data = null;
				return false;
			}
			
			try
			{
				data = File.ReadAllText(filepath);
				return true;
			}
			catch (Exception e)
			{
				Debug.LogWarning("Filepath \"" + (filepath ?? "null") + "\" + cannot be read :: " + e.Message);
				data = null;
				return false;
			}
		}

		public virtual bool ExistsFolder(string path)
		{
			try
			{
				string folder = GetFolder(path);
				return Check(folder) && Directory.Exists(folder);
			}
			catch (Exception e)
			{
				Debug.LogWarning("Folder \"" + (path ?? "null") + "\" cannot be checked if it exists :: " + e.Message);
				return false;
			}
		}
		
		public virtual bool CreateFolder(string path)
		{
			if (!Check(path))
			{
				return false;
			}
			else if (ExistsFolder(path))
			{
				return true;
			}
			else
			{
				try
				{
					// For a path with an extension only its directory is created; for example,
					// saves/slot1.dat creates saves.
					DirectoryInfo directoryInfo = Directory.CreateDirectory(GetFolder(path));
					return directoryInfo != null && directoryInfo.Exists;
				}
				catch (Exception e)
				{
					Debug.LogWarning("Folder \"" + (path ?? "null") + "\" cannot be created :: " + e.Message);
					return false;
				}
			}
		}

		public virtual bool RemoveFolder(string path)
		{
			// An invalid path is treated as nothing to remove and reports success.
			if (!Check(path))
			{
				return true;
			}

			string folder = GetFolder(path);
			if (ExistsFolder(folder))
			{
				try
				{
					// Deletes recursively, including any files still inside.
					Directory.Delete(folder, true);
					return true;
				}
				catch (Exception e)
				{
					Debug.LogWarning("Folder \"" + (folder ?? "null") + "\" cannot be removed :: " + e.Message);
					return false;
				}
			}
			else
			{
				return true;
			}
		}

		public virtual bool IsEmptyFolder(string path)
		{
			if (!Check(path))
			{
				return true;
			}

			string folder = GetFolder(path);
			if (ExistsFolder(folder))
			{
				string[] files = Directory.GetFiles(folder);
				string[] directories = Directory.GetDirectories(folder);

				if (files.Length > 0)
				{
					return false;
				}

				// A folder counts as empty when it holds no files and every subfolder is empty in
				// turn, so a tree of empty directories is empty. The loop stops at the first
				// subfolder that is not empty.
				bool empty = true;
				for (int i = 0; (i < directories.Length) && empty; ++i)
				{
					// Skips an entry equal to the folder itself so the recursion cannot revisit
					// it.
					if (folder.CompareTo(directories[i]) != 0)
					{
						empty &= IsEmptyFolder(directories[i]);
					}
				}
				return empty;
			}
			else
			{
				return true;
			}
		}

		public virtual string[] GetFiles(string path, string searchPattern)
		{
			// Searches every subdirectory, not just the top level.
			return Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories);
		}

		public virtual bool TryGetLastModificationDate(string filepath, out DateTime lastModification)
		{
			// The out value is set to the current UTC time before any check, so callers still get
			// a value when false is returned.
			lastModification = DateTime.UtcNow;

			if (string.IsNullOrEmpty(filepath) || string.IsNullOrWhiteSpace(filepath) || !ExistsFile(filepath))
			{
				return false;
			}

			lastModification = new FileInfo(filepath).LastWriteTimeUtc;
			return true;
		}

		protected static bool Check(string str)
		{
			return (!string.IsNullOrEmpty(str) && !string.IsNullOrWhiteSpace(str));
		}

		protected static bool Check(byte[] data)
		{
			return (data != null && data.Length > 0);
		}

		/// <summary>
		/// For example, saves/slot1.dat gives saves, saves/profile gives saves/profile, and an
		/// empty or whitespace path gives an empty string.
		/// </summary>
		protected virtual string GetFolder(string path)
		{
			if (!Check(path))
			{
				return string.Empty;
			}
			else if (Path.HasExtension(path))
			{
				return Path.GetDirectoryName(path);
			}
			else
			{
				return path;
			}
		}

		/// <summary>
		/// Reads the whole file without yielding a frame. The callback gets exactly one op:
		/// FileNotFound, Unknown when an exception occurs, or the data.
		/// </summary>
		protected virtual IEnumerator ReadingFile(string filepath, Action<FileReadOp<byte[]>> onAction)
		{
			if (!ExistsFile(filepath))
			{
				onAction?.Invoke(new FileReadOp<byte[]>(EFileResult.FileNotFound));
				yield break;
			}
			byte[] data;
			try
			{
				data = File.ReadAllBytes(filepath);
			}
			catch (Exception e)
			{
				Debug.LogWarning("Filepath \"" + (filepath ?? "null") + "\" + cannot be read :: " + e.Message);
				onAction?.Invoke(new FileReadOp<byte[]>(EFileResult.Unknown));
				yield break;
			}
			onAction?.Invoke(new FileReadOp<byte[]>(data));
			yield break;
		}

		protected virtual IEnumerator WrittingFile(string filepath, byte[] data, Action<FileOp> onAction)
		{
			// When the target already exists, the new bytes are first written to a .tmp file
			// beside it, the old file is removed, and the .tmp is moved into place. Otherwise the
			// bytes are written directly.
			string tempPath = filepath + ".tmp";
			bool staged = false;
			if (ExistsFile(filepath))
			{
				try
				{
					File.WriteAllBytes(tempPath, data);
					staged = true;
				}
				catch (Exception e)
				{
					Debug.LogWarning("Data cannot be saved in \"" + (filepath ?? "null") + "\" :: " + e.Message);
					onAction?.Invoke(new FileOp(EFileResult.NoWritePermission));
					yield break;
				}

				// RemoveFile keeps the folder here because the .tmp file is still inside it, so
				// the later move still has its destination folder.
				if (!RemoveFile(filepath))
				{
					onAction?.Invoke(new FileOp(EFileResult.NoWritePermission));
					yield break;
				}
			}

			// For a new file the folder may not exist yet, so it is created before writing.
			if (!ExistsFolder(filepath))
			{
				if (!CreateFolder(filepath))
				{
					onAction?.Invoke(new FileOp(EFileResult.NoFolderPermission));
					yield break;
				}
			}

			try
			{
				if (staged)
				{
					File.Move(tempPath, filepath);
				}
				else
				{
					File.WriteAllBytes(filepath, data);
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("Data cannot be saved in \"" + (filepath ?? "null") + "\" :: " + e.Message);
				onAction?.Invoke(new FileOp(EFileResult.NoWritePermission));
				yield break;
			}
			onAction?.Invoke(FileOp.SuccessOp);
			yield break;
		}
	}
}
