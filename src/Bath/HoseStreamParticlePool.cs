/*
 * Component pool of HoseStreamParticle instances; all behaviour comes from AbstractComponentPool.
 */
namespace JaltaRen.Bath {
	using SagoUtils;

	public class HoseStreamParticlePool : AbstractComponentPool<HoseStreamParticle> {}

}
