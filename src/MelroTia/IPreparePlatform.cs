/*
 * Declares platform preparation: an Init call, a completion flag, and a settable completion
 * callback.
 */
namespace MelroTia
{
	public interface IPreparePlatform
	{
		bool IsCompleted { get; }

		System.Action OnComplete { get; set; }

		void Init();
	}
}
