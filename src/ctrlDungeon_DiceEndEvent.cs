/*
 * Activates the dice-end event object and disables its collection and friend-add sub-controls
 * until ctrlDungeon_Dice fills them.
 */
using UnityEngine;
using Mosframe;
using Table;

public class ctrlDungeon_DiceEndEvent : sslControlUnit
{

	public ctrlDungeon_FriendAddEvent scriptFriendAddEvent;
	public ctrlDungeon_CollectionEvent scriptCollectionEvent;

	public void Setting(layoutDungeon _parent)
	{
		gameObject.SetActive(true);
		scriptCollectionEvent.ControlDisable();
		scriptFriendAddEvent.ControlDisable();
	}
}
