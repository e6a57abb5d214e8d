/*
 * Declares a plain class whose only method does nothing.
 */
using UnityEngine;

public class TestMonoTouch
{
  void TestFunction()
  {
  }
}
