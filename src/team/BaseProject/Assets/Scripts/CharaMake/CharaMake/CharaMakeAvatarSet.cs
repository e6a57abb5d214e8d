/*
 * Serializable holder for three integers, head, body and leg, which Unity can store and edit as
 * one set.
 */
using UnityEngine;

//===========================================================================
/// <summary>
/// 	キャラメイク用	アバターに必要なセット
/// </summary>
//===========================================================================
[System.Serializable]
public sealed class CharaMakeAvatarSet
{
	public int head;
	public int body;
	public int leg;
}
