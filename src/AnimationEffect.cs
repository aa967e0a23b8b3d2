/*
 * Restarts the assigned Animation from its beginning whenever the effect is initialised.
 */
using UnityEngine;

public class AnimationEffect : BaseEffect
{
    public Animation _ani;
    //---------------------------------------------------------------------------------//
	public override void Init()
	{
        _ani.Stop();
        _ani.Play();
	}
}
