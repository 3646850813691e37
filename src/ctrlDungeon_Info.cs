/*
 * Passes the current room number to the parent layoutDungeon's coin dialog to show step progress,
 * and does nothing until Setting has supplied a parent.
 */
using UnityEngine;
using Table;

public class ctrlDungeon_Info : sslControlUnit {

	//------------------------------------------------------------------------------
	// Parent
	//------------------------------------------------------------------------------
	layoutDungeon parent;

	protected override void Awake() {
		base.Awake();
	}

	public void Setting(layoutDungeon _parent) {
		this.parent = _parent;
	}
/**
 * @brief		스텝업 진행 상황을 표시한다.
 */
	public void SetUpdate(int curRoom) {
		
		if(this.parent != null) {
			this.parent.dialogCoin.ExploreStepUpdate(curRoom);
		}
	}
}
