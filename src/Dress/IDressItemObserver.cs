/*
 * Callbacks for grabbing, dragging, releasing and discarding a dress item.
 */
namespace JaltaRen.Dress
{
	public interface IDressItemObserver
	{
		void OnGrabItem(DressItem item);
		void OnReleaseItem(DressItem item);
		void OnDiscardItem(DressItem item);
		void OnDragItem(DressItem item);
	}
}
