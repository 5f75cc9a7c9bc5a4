/*
 * Turns device touches, plus the mouse and space key on Android or in the editor, into OnTouchDown
 * and OnTouchUp events and a per-frame IsTouching flag. Escape asks to quit and saves before
 * Application.Quit.
 */
using UnityEngine;

public class InputManager : Singleton<InputManager>
{
	public delegate void Touch();
	public event Touch OnTouchUp;
	public delegate void TouchDown(Vector2 touchPosition);
	public event TouchDown OnTouchDown;
	/// <summary>
	/// Turning events off clears IsTouching and fires a touch-up first, so listeners are not left
	/// pressed. The setting is the active state of the manager's GameObject, which also stops
	/// Update.
	/// </summary>
	public static bool TouchEvents
	{
		get
		{
			return Singleton<InputManager>.Instance.gameObject.activeInHierarchy;
		}

		set
		{
			if (value == false)
			{
				mIsTouching = false;
				Singleton<InputManager>.Instance.FireTouchUp();
			}

			Singleton<InputManager>.Instance.gameObject.SetActive(value);
		}
	}

	static bool mIsTouching = false;
	public static bool IsTouching
	{
		get { return mIsTouching; }
	}

	void Update()
	{
		// Recomputed every frame, so it is true only while some touch, mouse button or space key
		// is held.
		mIsTouching = false;

		for (int i = 0; i < Input.touchCount; ++i)
		{
			if (Input.GetTouch(i).phase == TouchPhase.Began)
			{
				FireTouchDown(Input.GetTouch(i).position);
			}
			else if (Input.GetTouch(i).phase == TouchPhase.Ended)
			{
				FireTouchUp();
			}

			if (Input.GetTouch(i).IsTouching())
			{
				mIsTouching = true;
			}
		}

		if (Application.platform == RuntimePlatform.Android || Application.isEditor)
		{
			// A touch is also reported as the mouse; it has fired above already.
			if (Input.GetMouseButtonDown(0) && Input.touchCount == 0)
			{
				FireTouchDown(Input.mousePosition);
			}

			if ( Input.GetKeyDown(KeyCode.Space))
			{
				// The space key acts as a touch-down at the screen origin.
				FireTouchDown(new Vector2(0,0));
			}

			if (Input.GetKey(KeyCode.Space) || Input.GetMouseButton(0))
			{
				mIsTouching = true;
			}
		}
		// GetKeyDown fires once per press, so a held back button shows the dialog once.
		if( Input.GetKeyDown(KeyCode.Escape))
		{
			Dialog.Show( DialogType.Question, "ایا میخواهید از بازی خارج شوید؟" , ()=>{
				DataStore ds = FindObjectOfType<DataStore>();
				// Quit waits for the save to complete.
				ds.OnSaved += (DataSnapshot snapshot) =>
				{
					Application.Quit();
				};
				ds.Save();
			},true);
		}

		
	}

	private void FireTouchDown(Vector2 position)
	{
		if (OnTouchDown != null)
		{
			OnTouchDown(position);
		}
	}
	private void FireTouchUp()
	{
		if (OnTouchUp != null)
		{
			OnTouchUp();
		}
	}
}
