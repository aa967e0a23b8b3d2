/*
 * Keeps a UISlider showing the block's HP as a fraction of MaxHP, rechecking each frame while
 * enabled and writing only when HP changed.
 */
using UnityEngine;

public class BlockComponent_Guage : BlockComponent_Func {
    public UISlider _uiSlider;

    public BlockComponent_Guage() {
	}

    protected int _hp = -1;

    private void Update()
    {
        OnGuage();
    }

    public override void Init()
    {
        Reset();
    }

    public override void Reset()
    {
        enabled = true;
        OnGuage();
    }

    public override void ComponentDestroy()
    {
        enabled = false;
    }

    public void OnGuage()
    {
        if (myBlock.HP != _hp)
        {
            _hp = myBlock.HP;
            // With MaxHP zero the division is skipped, but _hp is still stored, so the slider
            // stays as it was until HP changes again.
            if (0 != myBlock.MaxHP)
            {
                _uiSlider.value = (float)_hp / (float)myBlock.MaxHP;
            }
        }
    }
}
