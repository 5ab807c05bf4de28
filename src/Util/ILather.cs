/*
 * Something that takes lather by amount and reacts to tub bubbles.
 */
using JaltaRen.Bath;

namespace JaltaRen.Util {
	public interface ILather {
		void Lather(float amount);
		void Bubble(TubBubbleController bubbleController);
	}
}
