/*
 * Component pool of HoseSprayParticle instances; all behaviour comes from AbstractComponentPool.
 */
namespace JaltaRen.Bath {
	using SagoUtils;

	public class HoseSprayParticlePool : AbstractComponentPool<HoseSprayParticle> {}

}
