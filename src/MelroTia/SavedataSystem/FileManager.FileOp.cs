/*
 * Carries the state of a file operation to its callbacks. Progress ops report a fraction, and
 * result ops are finished and carry a code. The generic subclass adds the payload, which stays
 * default(T) unless it is built from data.
 */
namespace MelroTia.SavedataSystem
{
	public class FileOp
	{
		/// <summary>
		/// One shared instance is handed to every successful write callback.
		/// </summary>
		public static readonly FileOp SuccessOp = new FileOp(EFileResult.Success);

		public bool IsDone;
		public bool IsError;
		public float Progress;
		public EFileResult ResultCode;

		public FileOp()
		{
			IsDone = false;
			IsError = false;
			Progress = 0;
			ResultCode = EFileResult.Success;
		}

		public FileOp(float progress) : this()
		{
			IsDone = (progress >= 1);
			Progress = progress;
		}

		public FileOp(EFileResult result) : this()
		{
			IsDone = true;
			IsError = (result != EFileResult.Success);
			Progress = 1.0f;
			ResultCode = result;
		}
	}

	public class FileReadOp<T> : FileOp
	{
		public T Data;

		public FileReadOp() : base()
		{
			Data = default(T);
		}

		public FileReadOp(float progress) : base(progress)
		{
			Data = default(T);
		}

		public FileReadOp(EFileResult result) : base(result)
		{
			Data = default(T);
		}

		public FileReadOp(T data) : base(EFileResult.Success)
		{
			Data = data;
		}
	}
}
