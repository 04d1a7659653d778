/*
 * Two UI particle render modes: Billboard is 0 and StreachedBillboard is 1.
 */
using UnityEngine;


namespace UiParticles
{
	public enum UiParticleRenderMode
	{
		Billboard,
		StreachedBillboard,
	}
}
