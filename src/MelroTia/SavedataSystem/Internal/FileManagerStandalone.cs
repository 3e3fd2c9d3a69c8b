namespace MelroTia.SavedataSystem.Internal
{
	// Standalone builds read and write the local disk, which FileManagerBase already does.
	public class FileManagerStandalone : FileManagerBase
	{
	}
}
