/*
 * Holds one player's name, currency counts and tournament identifiers as plain public fields, with
 * no logic.
 */
namespace GameSaveData
{
    public class PlayerData
    {
        public string UserName;
        public string Coins;
        public int Gems;
        public int Relics;
        public int Potions;
        public int TournomentPoint;
        public int PlayerID;
        public int TournamentID;
        public int TournamentRegistration;
    }
}
