/*
 * Declares the demolition actions for barns, town halls and trading posts. The barn and trading
 * post actions keep at least one building of their kind: they count the existing buildings and
 * subtract those already flagged, ordered or being destroyed. The town hall break action is never
 * shown.
 */
using System.Linq;

public class BreakBarnAction : BreakBuildingAction
{
    public override bool Visible()
    {
		int barnLenght = LocalSingletonBehaviour<GameManager>.I.BarnObjects.Count;

		// The last remaining barn cannot be offered for demolition.
		if (barnLenght == 1)
			return false;

		// Pending demolitions come from three sources: overseer flags, overseer order objects
		// carrying a BreakBarnAction, and barns already marked IsDestroying.
		int barnToDestroyFlags = (from x in LocalSingletonBehaviour<OverseerController>.I.Flags where x.Action is BreakBarnAction select x).Count(); 
		int barnToDestroyOrders = (from x in LocalSingletonBehaviour<OverseerController>.I.OrderObjects where x.Action is BreakBarnAction select x).Count();
		int barnToDestroyWokring = (from x in LocalSingletonBehaviour<GameManager>.I.BarnObjects where x.IsDestroying == true select x).Count();
		// With 3 barns, one flagged and one destroying, 3 - 2 = 1, so the action is hidden and one
		// barn survives.
		if (barnLenght - (barnToDestroyFlags + barnToDestroyOrders + barnToDestroyWokring) <= 1)
			return false;

		return true;
    }
	public override string ObjectName { get { return "store_house"; } }
}

public class BreakTownHallAction : BreakBuildingAction
{
	/// <summary>
	/// Never offered, whatever the game state.
	/// </summary>
	public override bool Visible() { return false; }
	public override string ObjectName { get { return "house"; } }
}

public class BreakTradingPostAction : BreakBuildingAction
{
	public override bool Visible()
	{
		int tradingPostLenght = LocalSingletonBehaviour<GameManager>.I.TradingPostObjects.Count;

		if (tradingPostLenght == 1)
			return false;

		int tradingPostToDestroyFlags = (from x in LocalSingletonBehaviour<OverseerController>.I.Flags where x.Action is BreakTradingPostAction select x).Count(); 
		int tradingPostToDestroyOrders = (from x in LocalSingletonBehaviour<OverseerController>.I.OrderObjects where x.Action is BreakTradingPostAction select x).Count();
		int tradingPostToDestroyWokring = (from x in LocalSingletonBehaviour<GameManager>.I.TradingPostObjects where x.IsDestroying == true select x).Count();
		// Applies the same rule to trading posts: with 2 posts and one flagged, 2 - 1 = 1, so the
		// action is hidden.
		if (tradingPostLenght - (tradingPostToDestroyFlags + tradingPostToDestroyOrders + tradingPostToDestroyWokring) <= 1)
			return false;

		return true;
	}
	public override string ObjectName { get { return "trade_post"; } }
}
