/*
 * Calls InitItem on the assigned container at start, skipping it when none is set.
 */
using UnityEngine;

public class TestNGUI3DMenu : MonoBehaviour 
{
  public ItemBoxContainer m_container;

	void Start () 
  {
    if( m_container != null )
    {
      m_container.InitItem();
    }
	}
}
