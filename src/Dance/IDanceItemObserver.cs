/*
 * Told when a dance item is tapped or leaves the view.
 */
namespace JaltaRen.Dance {
	public interface IDanceItemObserver {
		void OnTriggerItem(DanceItem item);
		void OnDiscardItem(DanceItem item);
	}
}
