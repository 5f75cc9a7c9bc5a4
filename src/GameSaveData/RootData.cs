/*
 * Plain data classes mirroring the saved game's root: statistics, player, Arash, game manager and
 * one HeroData slot per hero. ConflictData reads them to compare two saves.
 */
namespace GameSaveData
{
	public class RootData
	{
		#region Members
		public StatisticData Statistics;
		public PlayerData Player;
		public ArashData Arash;
		public GameData GameManager;
		public HeroData Kaveh;
		public HeroData GordAfarin;
		public HeroData Zal;
		public HeroData Sohrab;
		public HeroData Kashkangir;
		public HeroData KharKaman;
		public HeroData Manjenigh;
		public HeroData Homay;
		public HeroData Esfandiar;
		public HeroData Herdat;
		public HeroData Vahooman;
		public HeroData AsheVahisteh;
		public HeroData Armity;
		public HeroData Chista;
		public HeroData Rostam;
		public HeroData Khashatra;
		public HeroData Amerdad;
		public HeroData Kiomars;
		public HeroData Mitra;
		public HeroData Ahora;
		public HeroData Zarvan;
		#endregion
	}

	public class StatisticData
	{
		/// <summary>
		/// Stored as a string and turned into a number with Number.Deserialize when two saves are
		/// compared.
		/// </summary>
		public string TotalPerestige;
	}

	public class ArashData
	{
		public int Level;
	}
}
