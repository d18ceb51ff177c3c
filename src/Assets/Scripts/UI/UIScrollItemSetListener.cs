// Told when a scroll item is set up for its index.
public interface UIScrollItemSetListener
{
    void onSetScrollItem(UIScrollItem item);
}
