/*
 * Turns a stored slot prize count into a multiplier: tiers costing 9, 12, 15, 18 and 21 each add
 * 5%, so a count of 25 gives 1.10.
 */
using UnityEngine;

public static class SlotUtils
{   
    public static float GetSlotPrizeValue(SlotPrizeType prizeType)
    {
        int tiers = 0;
        int prizeValue = GlobalSingletonBehaviour<UserData>.I.GetSlotPrizeValue(prizeType);
		while(prizeValue > 0)
		{
			if(tiers >= 5)
				break;

			if(prizeValue < (tiers + 3) * 3)
				break;

			prizeValue -= (tiers + 3) * 3;
			tiers++;
		}

        return (tiers * 5 + 100) / 100f;
    }

}
