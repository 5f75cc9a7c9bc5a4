/*
 * Singleton holding the array of in-app purchase content entries.
 */
using UnityEngine;
using static Dreams.Store;
using Dreams;
using DreamsNet = Net;
using Newtonsoft.Json;
using static Dreams.Network;


public class IAPData : Singleton<IAPData>
{
	public IAPContent[] IAPContent;
}
