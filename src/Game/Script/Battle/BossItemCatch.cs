/*
 * Turns trigger contacts around a player into item pickups and NPC notifications, and applies the
 * pickup reward to that player. OnTriggerEnter first offers each entering object to OnNpcCatch. It
 * then hands objects tagged as items that carry a BossItem to that item's OnItemCatch, passing
 * this catcher. OnItemGet applies sound, item count, effect and over-boost healing to the player
 * assigned through playerControl, so that setter must run before any contact.
 */
using UnityEngine;

/*
 * BossItemCatch.cs
 * 
 */

public sealed class BossItemCatch : MonoBehaviour
{
	private const string ITEM_TAG = "item";
	private const string NPC_TAG = "npc";
	private PlayerControl m_playerControl;

	public PlayerControl playerControl
	{
		set
		{
			m_playerControl = value;
		}
	}

	void Start ()
	{
	
	}
	
	/// <summary>
	/// Sets the radius of this object's sphere trigger; if there is no SphereCollider it logs an
	/// error and the area stays unchanged.
	/// </summary>
	public void ChangeCatchArea (float _size)
	{
		SphereCollider sphere = gameObject.GetComponent<SphereCollider>();
		if (sphere == null) {
			DebugUtil.LogError("Collider Not Found");

			return;
		}

		sphere.radius = _size;
		DebugUtil.LogIxravio("ItemCatchArea = " + _size);
	}

	private void OnTriggerEnter (Collider other)
	{
		// Runs for every contact, before the item tag test, so NPC-tagged objects are handled even
		// though they never reach the item path.
		OnNpcCatch(other.gameObject);

		if (other.gameObject.tag != ITEM_TAG) {
			return;
		}

		BossItem item = other.gameObject.GetComponent <BossItem>();

		if (item == null) {
			return;
		}

		item.OnItemCatch (this);
	}

	public void OnNpcCatch (GameObject _gameObject)
	{
		if (_gameObject.tag != NPC_TAG) {
			return;
		}

		NpcCharacterCatch catcher = _gameObject.GetComponent <NpcCharacterCatch>();
		if (catcher == null) {
			return;
		}

		catcher.OnEnterPlayerArea(m_playerControl);
	}

	public void OnItemGet (BossItem _item)
	{
		PlayerOverBoost overBoost = m_playerControl.overBoost;

		// Only the local player plays the pickup sound and reports the item count to the stage;
		// remote players still get the effect and the healing below.
		if (m_playerControl.isLocalPlayer) {
			SoundManager.instance.Play(SoundID.SE_BATTLE_ITEM_ELEMENT_GET);
			StageStatic.instance.OnLocalPlayerItemGet(_item.getItemCount);
		}
		
		if (m_playerControl.itemCatchEffectPrefab != null) {
			GameObject effect = Instantiate(m_playerControl.itemCatchEffectPrefab) as GameObject;

			if (effect != null) {
				Transform tr = effect.transform;

				tr.parent = m_playerControl.itemCatchEffectNode;
				tr.localPosition = Vector3.zero;
			}
		}
			
		// Healing applies only while boostTime is nonzero.
		if (overBoost.boostTime != 0)
		{
			overBoost.Heal(_item.overBoostHealTime);
		}
	}
}
