using System.Collections;
using UnityEngine;

namespace Dreams
{
	/// <summary>
	/// Base of an ad network's wrapper: on Start it installs itself in Advertisement and runs its
	/// Initialize coroutine.
	/// </summary>
	public abstract class AdvertisementPlugin : MonoBehaviour
	{
		protected bool IsOnAndroid { get { return Application.platform == RuntimePlatform.Android; } }

		protected void Start()
		{
			Advertisement.Install(this);
			StartCoroutine(Initialize());
		}

		protected abstract IEnumerator Initialize();

		public abstract bool Has(AdType adType);

		public abstract void Present(Ad ad);
	}
}
