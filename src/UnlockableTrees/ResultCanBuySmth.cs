/*
 * Results of a purchase check; Unknown is 0 and the default.
 */
namespace UnlockableTrees
{
	public enum ResultCanBuySmth
	{
		Unknown,
		CanBuyIt,
		NoMoney,
		NoTalenPoints
	}
}
