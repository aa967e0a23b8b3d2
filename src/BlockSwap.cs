/*
 * Resolves a swap of two blocks. A Rainbow-index block handles the swap through its own SwapEvent,
 * with A checked first. Otherwise A's bomb component handles it only when both blocks carry
 * Bomb_Base components; anything else returns false.
 */
using UnityEngine;

public class BlockSwap
{
	public static bool Swap(Block A, Block B)
	{
		if (A.Index == (int)eBombType.Rainbow)
        {
            return A.SwapEvent(B);
        }
        if (B.Index == (int)eBombType.Rainbow)
        {
            return B.SwapEvent(A);
        }

        return SwapW(A, B);
    }

    protected static bool SwapW(Block A, Block B)
    {
        Bomb_Base cA = A.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Base;
        if( cA == null )
            return false;

        Bomb_Base cB = B.GetBlockComponent(Block.eAttribute.Bomb) as Bomb_Base;
        if( cB == null )
            return false;

        cA.SwapEvent(B);
        return true;
    }
}
