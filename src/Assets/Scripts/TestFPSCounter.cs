using UnityEngine;

public class TestFPSCounter : MonoBehaviour
{
	public	float updateInterval = 0.5f;

	public	GUIText myText;

	private float accum;
	private int frames;
	private float timeleft;                 // 世代更新の残り時間

	void Awake()
	{
		useGUILayout = false;
		if( myText == null )
		{
			// Falls back to a child named "GUI Text".
			myText = transform.Find("GUI Text").GetComponent<GUIText>();
		}
	}

	// Use this for initialization
	void Start()
	{
		if( LocalSettings.isDevelopDebug )
		{
			if (myText == null)
			{
				Debug.Log("FramesPerSecond needs a GUIText component!");
				enabled = false;
				return;
			}
			myText.text = "test";

			timeleft = updateInterval;
		}
		else
		{
			// Outside development debug builds the counter removes itself.
			Destroy( gameObject );
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if( LocalSettings.isDevelopDebug )
		{
			timeleft -= Time.deltaTime;
			// Averages per-frame rates scaled by timeScale. Example: frames of 0.02 s and 0.04 s
			// at timeScale 1 show (50 + 25) / 2 = 37.50.
			accum += Time.timeScale / Time.deltaTime;
			++frames;

			// Interval ended - update GUI text and start new interval
			if ( timeleft <= 0.0 )
			{
				myText.text = "" + (accum / frames).ToString ("f2");
				timeleft = updateInterval;
				accum = 0.0F;
				frames = 0;
			}
		}
	}
}
