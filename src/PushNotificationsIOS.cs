/*
 * Subclasses Pushwoosh without adding members, so it behaves exactly like its base.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class PushNotificationsIOS : Pushwoosh
{
}
