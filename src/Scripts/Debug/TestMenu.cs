/*
 * Empty component: both Start and Update do nothing.
 */
using UnityEngine;

public sealed class TestMenu : MonoBehaviour
{
	public void Start()
	{
	}
	private void Update()
	{
	}
}
