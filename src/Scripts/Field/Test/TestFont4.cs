/*
 * Test button that writes the next string from a fixed sample list into two SystemFont components
 * and a TextMesh at once, so that their rendering can be compared.
 */
using UnityEngine;

public sealed class TestFont4 : MonoBehaviour {
	public SystemFont			m_font;
	public SystemFont			m_fontCenter;
	public TextMesh	m_textMesh = null;

	private int m_writeCounter = 0;

	private int			counter = 0;

	/// Use this for initialization
	void Start ()
	{
	}

	/// Update is called once per frame
	void Update ()
	{
	}

	public void OnGUI()
	{
		int posX = 100;
		int posY = 100;
		int	countX = 100;
		int countY = 100;
		if( GUI.Button( new Rect( posX, posY, countX, countY ), "Test" ) )
		{
			string[]	textGroup = {
				"！重要！アンインストールのお願い\n3月2日aa時bb分以前にインストールされた方は",
				"国国国国国国国国国国国",
				"1",
				"南無阿弥陀仏南無阿弥陀仏",
				"aaaaaaaaaaa",
				"wwwwwwwwwww",
				"いいいいいいいいいいい",
				"ししししししししししし",
				"aaaaaaaaaaa\nwwwwwwwwwww\nwww\nwwww\na\n国国国",
			};

			m_font.text = textGroup[m_writeCounter];
			m_textMesh.text = textGroup[m_writeCounter];
			m_fontCenter.text = textGroup[m_writeCounter];

			// The index wraps after the last entry, so the tenth press shows the first string
			// again.
			m_writeCounter = ( m_writeCounter + 1 ) % textGroup.Length;
		}
	}
}
