using UnityEngine;
using Dreams.Store;
using Dreams;
using DreamsNet = Dreams.Network.Net;
using Newtonsoft.Json;
using Dreams.Network;


/// <summary>
/// Holds the in-app purchase catalogue set in the scene.
/// </summary>
public class IAPData : Singleton<IAPData>
{
	public IAPContent[] IAPContent;
}
