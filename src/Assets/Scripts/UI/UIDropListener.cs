// Told when a dragged slot is dropped on it.
public interface UIDropListener
{
    void onDropHere(UIDraggableSlot button);
}
