/*
 * Wagon bomb that reports the Wagon attribute and switches DamageEnable off on its component group
 * at Init and at Reset; Reset does not call base.Reset.
 */
using UnityEngine;

public class Bomb_Wagon : Bomb_Base
{
    public Bomb_Wagon() 
    {
    }

    override public Block.eAttribute Attribute
    {
        get
        {
            return Block.eAttribute.Wagon;
        }
    }

    public override void Init()
    {
        base.Init();

        myBlock.GetComponentGroup().OnOffAttribute(Block.eAttribute.DamageEnable, false);
    }

    public override void Reset()
    {
        myBlock.GetComponentGroup().OnOffAttribute(Block.eAttribute.DamageEnable, false);
    }
}
