/*
 * Callbacks for a bath item's grab, drag and release, its entering and leaving a tub, and its
 * discard.
 */
namespace JaltaRen.Bath {
	public interface IBathItemObserver {
		void OnGrabItem(BathItem item);
		void OnDragItem(BathItem item);
		void OnReleaseItem(BathItem item);
		void OnItemEnterTub(BathItem item, Tub tub);
		void OnItemExitTub(BathItem item, Tub tub);
		void OnDiscardItem(BathItem item);
	}
}
