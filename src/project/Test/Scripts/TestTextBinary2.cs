/*
 * Test component that loads the TEST text group, logs every entry with its index, and shows one
 * entry at a time in a GUIText, with a Next button stepping through them.
 */
using UnityEngine;

public sealed class TestTextBinary2 : MonoBehaviour {
	private const TextResourceManager.TextGroup	TEXT_GROUP	= TextResourceManager.TextGroup.TEST;
	
	public GUIText 								m_text		= null;
	
	private int									m_select	= 0;
	
	// Use this for initialization
	private void Start () 
	{
		m_select = 0;
		TextResourceManager tm = TextResourceManager.instance; 
		
		tm.Load( TextResourceManager.TextGroup.TEST );
		for (int i=0;i<tm.GetCount( TextResourceManager.TextGroup.TEST );i++) {
			Debug.Log( "[" + i.ToString() + "] => " + tm.GetString( TextResourceManager.TextGroup.TEST , i ) );
		}
		
		UpdateView();
	}
	
	public void Update()
	{
	}
	
	private void UpdateView()
	{
		TextResourceManager tm = TextResourceManager.instance;
		if (tm != null) {
			m_text.text = tm.GetString( TextResourceManager.TextGroup.TEST , m_select );
		}
	}
	
	public void OnGUI()
	{
		TextResourceManager tm = TextResourceManager.instance;	
		if ( GUI.Button( new Rect(10,10, 100,30) ,"Next" ) ) {
			// Wraps by the group's entry count; with 11 entries, index 10 steps back to 0.
			m_select = (m_select + 1) % tm.GetCount( TextResourceManager.TextGroup.TEST );
			UpdateView();
		}
		GUI.Label(new Rect(10,50,200,150),"Test");
		// Reads the string again on each GUI pass rather than reusing m_text.
		GUI.Label(new Rect(10,70,200,150),"[" + m_select.ToString() + "]=>" + tm.GetString( TextResourceManager.TextGroup.TEST , m_select ) );		
	}
}
