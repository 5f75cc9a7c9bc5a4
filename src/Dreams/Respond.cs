/*
 * Public fields are filled by JsonUtility in Store.CheckPurchase from the server reply.
 */
using UnityEngine;

namespace Dreams
{
	public class Respond
	{
		public string code;
		public string message;
		public string response;

		public override string ToString()
		{
			return string.Format("{0},{1}.{2}", code, message, response);
		}
	}
}
