using System.Linq;
namespace GameSaveData
{

	/// <summary>
	/// Used to determine who is the winner between two game saved briefing data
	/// </summary>
	public class ConflictData
	{
		#region Local Values
		double mPrestigeCount;
		int mHeroLevelSum;

		int mArashLevel;
		int mStageLevel;

		double mCoins;
		#endregion

		#region Constructors
		public ConflictData( Briefing data )
		{
			mPrestigeCount = Number.Deserialize( data.Root.Statistics.TotalPerestige );

			mCoins = Number.Deserialize( data.Root.Player.Coins );

			mArashLevel = data.Root.Arash.Level;

			mStageLevel = data.Root.GameManager.Stage;

			var list = new System.Collections.Generic.List<HeroData>()
			{
				data.Root.Kaveh,
				data.Root.GordAfarin,
				data.Root.Zal,
				data.Root.Sohrab,
				data.Root.Kashkangir,
				data.Root.KharKaman,
				data.Root.Manjenigh,
				data.Root.Homay,
				data.Root.Esfandiar,
				data.Root.Herdat,
				data.Root.Vahooman,
				data.Root.AsheVahisteh,
				data.Root.Armity,
				data.Root.Chista,
				data.Root.Rostam,
				data.Root.Khashatra,
				data.Root.Amerdad,
				data.Root.Kiomars,
				data.Root.Mitra,
				data.Root.Ahora,
				data.Root.Zarvan
			};

			// Only the heroes listed here count toward the sum; a hero missing from this list is
			// ignored.
			mHeroLevelSum = list.Sum((hero) => hero == null ? 0 : hero.Level);
		}
		#endregion
		#region HasMoreProgressThan

		/// <summary>
		/// This method is used to determine who has more progress ( who is the winner)
		/// </summary>
		/// <param name="other">The other ConflictData instance (most times class of local game)</param>
		/// <returns>True if progress of this instance is greater, false otherwise</returns>
		public bool HasMoreProgressThan( ConflictData other )
		{
			if ( mPrestigeCount > other.mPrestigeCount )		return true;
			if ( mPrestigeCount < other.mPrestigeCount )		return false;


			if ( mHeroLevelSum > other.mHeroLevelSum )			return true;
			if ( mHeroLevelSum < other.mHeroLevelSum )			return false;


			if ( mArashLevel > other.mArashLevel )				return true;
			if ( mArashLevel < other.mArashLevel )				return false;


			if ( mStageLevel > other.mStageLevel )				return true;
			if ( mStageLevel < other.mStageLevel )				return false;


			// A full tie returns false, so the other save wins when nothing differs.
			if ( mCoins > other.mCoins )						return true;

			return false;
		
		}
		#endregion
		#region ToString
		public override string ToString()
		{
			return string.Format ( "Prestige: {0}, HeroLevelSum: {1}, ArashLevel: {2}, StageLevel: {3}, Coins: {4}", mPrestigeCount, mHeroLevelSum, mArashLevel, mStageLevel, mCoins);
		}
		#endregion
	}
}
