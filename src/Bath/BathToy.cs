/*
 * Marker subclass; the behaviour controller treats BathToy items as wanted rather than avoided.
 */
namespace JaltaRen.Bath {

	public class BathToy : BathItem { }

}
