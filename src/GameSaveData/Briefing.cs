/*
 * Save summary pairing a version string with the saved root data.
 */
namespace GameSaveData
{
	public class Briefing
	{
		public string Version;
		public RootData Root;
	}
}
