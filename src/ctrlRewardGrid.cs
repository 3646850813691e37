/*
 * Builds a grid of reward items by instantiating prefItem under rootItem's UIGrid and letting each
 * child's ctrlRewardItem fill itself from a reward row or a message reward. Awake sets isValid
 * only when both references and the grid exist, and the add coroutines do nothing otherwise. Items
 * tracks each created child so that Release and ItemClear can destroy them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Table;

public class ctrlRewardGrid : sslControlUnit
{
    [SerializeField]
    private GameObject prefItem;
    [SerializeField]
    private GameObject rootItem;

	
	private bool isValid = false;

	private UIGrid grid = null;
	/// <summary>
	/// Every child created by ItemAdd, in creation order, including ones whose setup is still
	/// running.
	/// </summary>
	private List<GameObject> Items = new List<GameObject>();

	public override IEnumerator Restore( System.Action SetFunction = null )
	{
		yield return StartCoroutine( base.Restore(SetFunction) );
	}

	public override IEnumerator Release()
	{
		if( Items.Count > 0 )
		{
			// Each item's Release finishes before that item is destroyed. Nulling prefItem
			// afterwards makes later ItemAdd calls add nothing.
			for( int i = 0; i < Items.Count; ++i )
			{
                ctrlRewardItem rewardItem = Items[i].GetComponent<ctrlRewardItem>();
				if ( null != rewardItem ) 
				{
					yield return StartCoroutine( rewardItem.Release() );
				}
				DestroyImmediate(Items[i], true );
			}
			Items.Clear();
		}

        prefItem = null;

		yield return StartCoroutine( base.Release() );
    }

    protected override void Awake()
    {
		base.Awake();
        if (prefItem != null && rootItem != null)
        {
            grid = rootItem.GetComponent<UIGrid>();
            if (null != grid)
            {
                isValid = true;
            }
            else
            {
                Debug.LogError("ctrlRewardGrid:UIGrid in not Valid");
            }
        }
        else
        {
            Debug.LogError("ctrlRewardGrid in not Valid");
        }
    }

    public void ItemClear()
    {
		foreach ( GameObject obj in Items )
            Destroy( obj );

        Items.Clear();

        grid.Reposition();
    }

	public IEnumerator ItemAddCard( int CardID, bool active, UIScrollView scroll = null )
	{
		// Wraps a card ID as a reward row of type Card with a quantity of 1, so it takes the same
		// path as table rewards.
		CT_RewardInfos.Row row = new CT_RewardInfos.Row();
		row.RewardType	= Enumerations.RewardType.Card;
		row.RefID		= CardID;
		row.Value		= 1;
		yield return StartCoroutine( ItemAdd( row, active, scroll ) );
	}

	public IEnumerator ItemAdd(CT_RewardInfos.Row data, bool active = true, UIScrollView scroll = null)
    {
        if (!isValid)
            yield break;

        if (prefItem != null)
        {
			GameObject rewardItem = NGUITools.AddChild( rootItem, prefItem );
			if ( null != rewardItem )
			{
                // The child is tracked before its setup coroutine runs, so a clear or release
                // during setup still removes it.
                Items.Add(rewardItem);

				if( null != scroll )
				{
					// Hooks the item's drag handler to the given scroll view, so dragging the item
					// scrolls the list.
					UIDragScrollView dragScroll = rewardItem.GetComponentInChildren<UIDragScrollView>();
					dragScroll.scrollView = scroll;
				}

				ctrlRewardItem scriptItem = rewardItem.GetComponent<ctrlRewardItem>();
				if ( null != scriptItem )
				{
					yield return StartCoroutine( scriptItem.Setting(data, active) );
				}
				// Repositioned after every add so the grid lays out the new child.
				grid.Reposition();
			}
        }
	}

    public IEnumerator ItemAdd(MessageRewardData data)
    {
        if (!isValid)
            yield break;

        if (prefItem != null)
        {
            GameObject rewardItem = NGUITools.AddChild(rootItem, prefItem);
            if (rewardItem != null)
            {
                Items.Add(rewardItem);

                ctrlRewardItem scriptItem = rewardItem.GetComponent<ctrlRewardItem>();
                if (scriptItem != null)
                {
                    // Message rewards are always set up as active and without a scroll view.
                    yield return StartCoroutine(scriptItem.Setting(data , true));
                }
                grid.Reposition();
            }
        }
    }
}
