/*
 * Fetches the leaderboard by posting the player ID to the leaderboard service. It turns the reply
 * into StandingData entries plus the player's own rank and stat, and reports failures through a
 * callback.
 */
using System;
using DreamsNet = Net;
using System.Collections.Generic;
using Newtonsoft.Json;
using static Dreams.Network;
using Dreams;

public class ResponseData
{
	public int stat;
	public int rank;
	public string top100;
}

public class LeaderBoard
{
	public enum Errors
	{
		NoInternet,
		ServerError,
	}

	public delegate void SuccessCallback(List<StandingData> entries, int myRank, int myStage);
	public delegate void FailCallback(Errors error);


	public static void GetRankings(SuccessCallback successCallback, FailCallback failCallback)
	{
		DreamsNet.Post( GameServices.LeaderBoard , Player.ID.ToString() , ( Dreams.Response response )=>
		{
			if ( response.StatusCode == System.Net.HttpStatusCode.OK)
			{
				ResponseData data = JsonConvert.DeserializeObject<ResponseData>(DreamsNet.GetDecodedResponse(response));
				// top100 is itself a JSON string holding a list of strings, so it is deserialized
				// a second time.
				List<string> rankings = JsonConvert.DeserializeObject<List<string>>(data.top100);
				List<StandingData> ret = new List<StandingData>();
				foreach (string rnk in rankings)
				{
					// Each entry is '~'-separated as id, name, avatar, stat and rank, in that
					// order.
					string[] fields = rnk.Split('~');
					ret.Add(new StandingData() { id = Int32.Parse(fields[0]), name = fields[1], avat = Int32.Parse(fields[2]), stat = Int32.Parse(fields[3]), rank = Int32.Parse(fields[4]) });
				}

				// The player's stat is passed as the myStage argument.
				successCallback.Invoke(ret, data.rank, data.stat);
			}
			else if ( response.StatusCode == System.Net.HttpStatusCode.BadRequest )
			{
				// A BadRequest shows a dialog and calls neither callback.
				Dialog.Show(DialogType.Dialog, "شما از مشاهده این قسمت محروم هستید", null, true);
			}
			else if ( response.StatusCode == 0 )
			{
				// Status 0 is treated as no internet connection.
				failCallback(Errors.NoInternet);
			}
			else
			{
				failCallback(Errors.ServerError);
			}

		} );
	}
}
